namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    /// <summary>The state of a transaction that came in from a bank feed.</summary>
    public enum FeedTransactionStatus
    {
        Waiting = 0,
        Approved = 1,
        Excluded = 2
    }
}
