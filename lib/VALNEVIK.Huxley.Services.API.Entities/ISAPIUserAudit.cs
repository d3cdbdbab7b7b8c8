using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// One entry of the user audit: a login, logout or password change, and by whom.
    /// </summary>
    public interface ISAPIUserAudit : IAggregateRoot, ICloneable<ISAPIUserAudit>
    {
        string UserName { get; set; }

        int? UserId { get; set; }

        Guid SessionId { get; set; }

        DateTime DateOccurred { get; set; }

        UserAuditEventType AuditEventType { get; set; }

        string UserAuthenticationId { get; set; }
    }
}
