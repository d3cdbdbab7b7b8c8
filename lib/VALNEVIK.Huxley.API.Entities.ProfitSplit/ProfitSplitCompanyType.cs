namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    /// <summary>
    /// The kind of business whose profit is split; None splits nothing.
    /// </summary>
    public enum ProfitSplitCompanyType
    {
        None = 0,
        Partnership = 1,
        Trust = 2
    }
}
