using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// The single line of a historical sale (an opening balance brought into the file).
    /// </summary>
    public interface ISaleEventHistoricalLine : ISaleEventFinancialLine
    {

    }
}
