namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>The kind of a business event, as stored with it.</summary>
    public enum BusinessEventOfType
    {
        Unknown = 0,
        JournalVoucher,
        CashPayment,
        CashReceipt,
        Sale,
        Purchase,
        ReceiveItem,
        BuildItem,
        InventoryAdjustment,
        TransferMoney
    }
}
