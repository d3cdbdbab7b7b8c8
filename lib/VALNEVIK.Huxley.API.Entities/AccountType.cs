namespace VALNEVIK.Huxley.API.Entities
{
    public enum AccountType
    {
        Asset,
        Bank,
        Banking,
        Cost,
        CostOfGoodsSold,
        CostOfSale,
        CostOfSales,
        CreditCard,
        DirectCost,
        Equity,
        Expense,
        Income,
        Label,
        Liability,
        Other,
        OtherCurrent,
        OtherExpense,
        OtherIncome,
        OtherRevenue,
        Revenue,
        TimeBilling,
        Unknown
    }
}
