/*
 * Holds one audited save of a record as settable properties: when it happened, the record's id,
 * name and entity type, whether it was a create or an update, metadata and the changed values.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.AuditHistory
{
    /// <summary>
    /// What changed on an audited record in one save.
    /// </summary>
    public class AuditHistoryDetails : IAuditHistoryDetails
    {
        public DateTime Created { get; set; }

        public int ResourceId { get; set; }

        public string ResourceName { get; set; }

        public string EntityType { get; set; }

        public AuditHistoryOperationType OperationType { get; set; }

        public string Metadata { get; set; }

        public IEnumerable<IAuditHistoryChange> AuditChanges { get; set; }
    }
}
