namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a customer payment.</summary>
    public interface ICashReceiptEventBankDepositFromReceivePaymentLine : ICashReceiptEventBankDepositLine
    {
        int ReceivePaymentEventId { get; set; }
    }
}
