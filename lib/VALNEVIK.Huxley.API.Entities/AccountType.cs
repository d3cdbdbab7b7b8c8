namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The classification of an account, stored as a number (AcctType). The classifications of the chart have
    /// the number that leads their identifiers ("6-1000" is an expense): 1 asset, 2 liability, 3 equity,
    /// 4 income, 5 cost of sales, 6 expense, 8 other income, 9 other expense. Names that the code uses for the
    /// same classification are aliases: a bank account is an asset (Bank, Banking); the cost, direct cost and
    /// cost of goods sold accounts (whose sign a job budget turns, that an item's expense account may be) are
    /// cost of sales; revenue is income and other revenue other income (the job cache's income kinds, as the job
    /// register's); the time billing and "other" accounts beside the expenses of the job cache and job budget are
    /// other expense, as is the credit card kind beside the expenses that payroll categories post to; the other
    /// current kind that jobs are put on beside income and cost is expense. Label is a kind of its own.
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
        Revenue = Income,
        CostOfSales = 5,
        Cost = CostOfSales,
        CostOfGoodsSold = CostOfSales,
        CostOfSale = CostOfSales,
        DirectCost = CostOfSales,
        Expense = 6,
        OtherCurrent = Expense,
        OtherIncome = 8,
        OtherRevenue = OtherIncome,
        OtherExpense = 9,
        CreditCard = OtherExpense,
        Other = OtherExpense,
        TimeBilling = OtherExpense,
        Label = 15
    }
}
