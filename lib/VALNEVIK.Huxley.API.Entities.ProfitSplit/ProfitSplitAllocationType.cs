namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    /// <summary>
    /// Whether a partner's share is a percentage of the profit or a fixed amount.
    /// </summary>
    public enum ProfitSplitAllocationType
    {
        Percentage = 0,
        Amount = 1
    }
}
