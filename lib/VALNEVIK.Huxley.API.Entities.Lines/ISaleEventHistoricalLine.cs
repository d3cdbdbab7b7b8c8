namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// The single line of a historical sale (an opening balance brought into the file): its amount, job and tax.
    /// </summary>
    public interface ISaleEventHistoricalLine : ISaleEventLineBase, IFinancialLineBase
    {
    }
}
