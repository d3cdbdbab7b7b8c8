/*
 * Holds one audit-history record: which resource and entity changed, by what operation, the old
 * and new values, when it happened, and the user, session and correlation ids of the change. Clone
 * returns a copy through the base CloneAs, typed as the service interface.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AuditHistory : EntityBase, ISAPIAuditHistory
    {
        public Guid CorrelationId { get; set; }

        public DateTime DateCreated { get; set; }

        public string ResourceType { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public int ResourceId { get; set; }

        public string ResourceName { get; set; }

        public string EntityType { get; set; }

        public string Operation { get; set; }

        public string Metadata { get; set; }

        public string FileLevelUserName { get; set; }

        public Guid SessionId { get; set; }

        public string AuthenticationUserId { get; set; }

        public ISAPIAuditHistory Clone()
        {
            return CloneAs<ISAPIAuditHistory>();
        }
    }
}
