namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Where an account's movements go in the statement of cash flows.
    /// </summary>
    public enum CashFlowClassification : short
    {
        General = 0,
        Operating = General,
        Investing = 1,
        Financing = 2
    }
}
