using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// A condition that a bank feed transaction must meet for a bank feed rule to match it.
    /// </summary>
    public interface IBankFeedRuleCondition : IDomainObject
    {
        int CriteriaField { get; }

        int CriteriaMatch { get; }

        string CriteriaValue { get; }
    }
}
