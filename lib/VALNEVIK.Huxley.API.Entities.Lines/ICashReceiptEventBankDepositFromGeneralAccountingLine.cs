namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a general journal entry.</summary>
    public interface ICashReceiptEventBankDepositFromGeneralAccountingLine : ICashReceiptEventBankDepositLine
    {
        int GeneralAccountingEventId { get; set; }
    }
}
