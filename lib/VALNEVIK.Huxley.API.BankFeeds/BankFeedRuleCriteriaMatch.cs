namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// How a rule condition compares its field with its value.
    /// </summary>
    public enum BankFeedRuleCriteriaMatch
    {
        RangeOf
    }
}
