namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>The single line of a historical purchase (an opening balance): its amount, job and tax.</summary>
    public interface IPurchaseEventHistoricalLine : IPurchaseEventLineBase, IFinancialLineBase
    {
    }
}
