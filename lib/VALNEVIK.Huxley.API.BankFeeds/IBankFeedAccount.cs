namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>A bank feed linked to an account of the company file.</summary>
    public interface IBankFeedAccount
    {
        int AccountId { get; }
    }
}
