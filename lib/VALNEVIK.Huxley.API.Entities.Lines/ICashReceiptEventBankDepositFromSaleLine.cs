namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a sale paid on the spot.</summary>
    public interface ICashReceiptEventBankDepositFromSaleLine : ICashReceiptEventBankDepositLine
    {
        int SaleEventId { get; set; }
    }
}
