using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// An item line of a sale event: a number of units of an item sold from a location.
    /// </summary>
    public interface ISaleEventItemLine : ISaleEventFinancialLine, IItemLine
    {

    }
}
