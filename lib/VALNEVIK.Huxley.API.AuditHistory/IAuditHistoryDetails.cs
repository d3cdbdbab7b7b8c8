using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.AuditHistory
{
    /// <summary>
    /// What changed on an audited record in one save: the record, the kind of change and its changed values.
    /// </summary>
    public interface IAuditHistoryDetails
    {
        DateTime Created { get; }

        int ResourceId { get; }

        string ResourceName { get; }

        string EntityType { get; }

        AuditHistoryOperationType OperationType { get; }

        string Metadata { get; }

        IEnumerable<IAuditHistoryChange> AuditChanges { get; }
    }
}
