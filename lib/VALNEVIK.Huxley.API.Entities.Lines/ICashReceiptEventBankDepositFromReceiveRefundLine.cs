namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a supplier refund.</summary>
    public interface ICashReceiptEventBankDepositFromReceiveRefundLine : ICashReceiptEventBankDepositLine
    {
        int ReceiveRefundEventId { get; set; }
    }
}
