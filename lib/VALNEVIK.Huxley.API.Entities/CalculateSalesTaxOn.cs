namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The price that a sold item's tax is worked out on.
    /// </summary>
    public enum CalculateSalesTaxOn
    {
        ActualSellingPrice = 0,
        BaseSellingPrice = 1,
        PriceMatrix = 2,
        IncomeBasedOnTypeOfCustomer = 3
    }
}
