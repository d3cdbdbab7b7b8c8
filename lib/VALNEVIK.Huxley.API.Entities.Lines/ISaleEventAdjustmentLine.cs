using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale event that adjusts its tax-inclusive total.
    /// </summary>
    public interface ISaleEventAdjustmentLine : ISaleEventFinancialLine
    {

    }
}
