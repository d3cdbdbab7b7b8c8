namespace VALNEVIK.Huxley.API.AuditHistory
{
    /// <summary>
    /// One changed value of an audited record.
    /// </summary>
    public interface IAuditHistoryChange
    {
        string ResourceType { get; }

        string OldValue { get; }

        string NewValue { get; }
    }
}
