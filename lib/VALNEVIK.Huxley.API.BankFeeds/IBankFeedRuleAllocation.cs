using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// A line that a bank feed rule allocates a matched transaction to.
    /// </summary>
    public interface IBankFeedRuleAllocation : IDomainObject
    {
        int AccountId { get; }

        int? TaxCodeId { get; }

        int? JobId { get; }
    }
}
