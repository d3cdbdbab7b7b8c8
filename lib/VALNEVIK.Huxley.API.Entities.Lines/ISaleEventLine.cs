using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A service line of a sale event: an amount sold on an income account.
    /// </summary>
    public interface ISaleEventLine : ISaleEventFinancialLine
    {

    }
}
