namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>The screen a business event was entered on.</summary>
    public enum BusinessEventScreenId
    {
        None = 0,
        EnterServiceBill = 1,
        EnterStockBill = 2,
        BankSelect = 3,
        StoreSelect = 4,
        PaymentSelect = 5,
        EnterPurchaseReturn = 6
    }
}
