using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// A bank feed account whose transactions a bank feed rule applies to.
    /// </summary>
    public interface IBankFeedRuleAccount : IDomainObject
    {
        int AccountId { get; }
    }
}
