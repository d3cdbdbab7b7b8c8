using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// The freight charged on a sale event.
    /// </summary>
    public interface ISaleEventFreightLine : ISaleEventFinancialLine
    {

    }
}
