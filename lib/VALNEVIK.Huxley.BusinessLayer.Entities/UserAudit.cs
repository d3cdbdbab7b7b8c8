/*
 * One user audit entry: the user by name and optional ID, the session, when it happened, the kind
 * of event and the authentication ID. Clone copies it through CloneAs.
 */
using System;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One entry of the user audit.
    /// </summary>
    public class UserAudit : EntityBase, ISAPIUserAudit
    {
        public string UserName { get; set; }

        public int? UserId { get; set; }

        public Guid SessionId { get; set; }

        public DateTime DateOccurred { get; set; }

        public UserAuditEventType AuditEventType { get; set; }

        public string UserAuthenticationId { get; set; }

        public ISAPIUserAudit Clone()
        {
            return CloneAs<ISAPIUserAudit>();
        }
    }
}
