namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of a transfer of money.</summary>
    public interface ICashReceiptEventBankDepositFromTransferMoneyLine : ICashReceiptEventBankDepositLine
    {
        int TransferMoneyEventId { get; set; }
    }
}
