namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a receipt.</summary>
    public interface ICashReceiptEventBankDepositFromCashReceiptLine : ICashReceiptEventBankDepositLine
    {
        int CashReceiptEventId { get; set; }
    }
}
