namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// The field of a bank feed transaction that a rule condition looks at.
    /// </summary>
    public enum BankFeedRuleCriteriaField
    {
        Amount
    }
}
