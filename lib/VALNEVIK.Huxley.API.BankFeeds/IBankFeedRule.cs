using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// A rule that allocates the bank feed transactions it matches (kept by the online bank feed service).
    /// </summary>
    public interface IBankFeedRule : IAggregateRoot
    {
        string Name { get; }

        string Memo { get; }

        BankFeedRuleType BankFeedRuleType { get; }

        int? CategoryId { get; }

        int? CardId { get; }

        bool? TaxablePaymentsReporting { get; }

        IEnumerable<IBankFeedRuleAccount> BankFeedRuleAccounts { get; }

        IEnumerable<IBankFeedRuleAllocation> BankFeedRuleAllocations { get; }

        IEnumerable<IBankFeedRuleCondition> BankFeedRuleConditions { get; }
    }
}
