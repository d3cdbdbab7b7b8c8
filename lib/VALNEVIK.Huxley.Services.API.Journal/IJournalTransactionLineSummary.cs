namespace VALNEVIK.Huxley.Services.API.Journal
{
    /// <summary>
    /// The ids that name a journal line: its transaction's and its own.
    /// </summary>
    public interface IJournalTransactionLineSummary
    {
        int JournalTransactionId { get; }

        int JournalLineId { get; }
    }
}
