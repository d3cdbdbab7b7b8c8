namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// What happened to a journal transaction, as the security audit records it.
    /// </summary>
    public enum SecurityAuditJournalTransactionOperationType
    {
        InsertJournalTransaction = 1,
        EditJournalTransaction = 2,
        ReverseJournalTransaction = 3,
        DeleteJournalTransaction = 4,
        SystemDeleteAdjustmentTransaction = 5
    }
}
