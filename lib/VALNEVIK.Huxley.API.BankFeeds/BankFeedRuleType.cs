namespace VALNEVIK.Huxley.API.BankFeeds
{
    /// <summary>
    /// What a bank feed rule makes of the transactions it matches.
    /// </summary>
    public enum BankFeedRuleType
    {
        SpendMoney,
        InvoiceRule,
        BillRule
    }
}
