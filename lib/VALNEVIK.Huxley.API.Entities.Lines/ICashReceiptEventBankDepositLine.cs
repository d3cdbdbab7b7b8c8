namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a bank deposit: the money of one earlier event put into the bank account; the kinds name the event.</summary>
    public interface ICashReceiptEventBankDepositLine : ICashReceiptEventLineBase
    {
    }
}
