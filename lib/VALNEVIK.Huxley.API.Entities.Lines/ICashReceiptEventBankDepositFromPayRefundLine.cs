namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a customer refund.</summary>
    public interface ICashReceiptEventBankDepositFromPayRefundLine : ICashReceiptEventBankDepositLine
    {
        int PayRefundEventId { get; set; }
    }
}
