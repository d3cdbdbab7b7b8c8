namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a purchase.</summary>
    public interface ICashReceiptEventBankDepositFromPurchaseLine : ICashReceiptEventBankDepositLine
    {
        int PurchaseEventId { get; set; }
    }
}
