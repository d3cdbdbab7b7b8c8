/*
 * Service-side audit history record that can be cloned. Its settable fields describe one change:
 * the resource and entity affected, the operation, old and new values as strings, metadata, a
 * correlation id, and the user, session and authentication id it came from.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIAuditHistory : IAuditHistory, ICloneable<ISAPIAuditHistory>
    {
        Guid CorrelationId { get; set; }

        DateTime DateCreated { get; set; }

        string ResourceType { get; set; }

        string OldValue { get; set; }

        string NewValue { get; set; }

        int ResourceId { get; set; }

        string ResourceName { get; set; }

        string EntityType { get; set; }

        string Operation { get; set; }

        string Metadata { get; set; }

        string FileLevelUserName { get; set; }

        Guid SessionId { get; set; }

        string AuthenticationUserId { get; set; }
    }
}
