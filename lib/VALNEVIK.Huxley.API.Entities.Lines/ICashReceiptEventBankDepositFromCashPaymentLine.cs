namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a payment.</summary>
    public interface ICashReceiptEventBankDepositFromCashPaymentLine : ICashReceiptEventBankDepositLine
    {
        int CashPaymentEventId { get; set; }
    }
}
