namespace VALNEVIK.Huxley.API.AuditHistory
{
    /// <summary>
    /// One changed value of an audited record.
    /// </summary>
    public class AuditHistoryChange : IAuditHistoryChange
    {
        public string ResourceType { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }
}
