namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of an inventory adjustment.</summary>
    public interface ICashReceiptEventBankDepositFromInventoryAdjustmentLine : ICashReceiptEventBankDepositLine
    {
        int InventoryAdjustmentEventId { get; set; }
    }
}
