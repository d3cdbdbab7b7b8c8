namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The classification of an account, stored as a number (AcctType). The classifications of the chart have
    /// the number that leads their identifiers ("6-1000" is an expense): 1 asset, 2 liability, 3 equity,
    /// 4 income, 5 cost of sales, 6 expense, 8 other income, 9 other expense. A bank account is an asset
    /// (Bank, Banking). The other names are kinds of their own.
    /// </summary>
    public enum AccountType
    {
        Unknown = 0,
        Asset = 1,
        Bank = Asset,
        Banking = Asset,
        Liability = 2,
        Equity = 3,
        Income = 4,
        CostOfSales = 5,
        Expense = 6,
        OtherIncome = 8,
        OtherExpense = 9,
        Cost = 10,
        CostOfGoodsSold = 11,
        CostOfSale = 12,
        CreditCard = 13,
        DirectCost = 14,
        Label = 15,
        Other = 16,
        OtherCurrent = 17,
        OtherRevenue = 18,
        Revenue = 19,
        TimeBilling = 20
    }
}
