namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a bill payment.</summary>
    public interface ICashReceiptEventBankDepositFromPayBillLine : ICashReceiptEventBankDepositLine
    {
        int PayBillEventId { get; set; }
    }
}
