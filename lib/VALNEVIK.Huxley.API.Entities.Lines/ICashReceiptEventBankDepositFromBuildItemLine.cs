namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A bank deposit line that deposits the money of an item build.</summary>
    public interface ICashReceiptEventBankDepositFromBuildItemLine : ICashReceiptEventBankDepositLine
    {
        int BuildItemEventId { get; set; }
    }
}
