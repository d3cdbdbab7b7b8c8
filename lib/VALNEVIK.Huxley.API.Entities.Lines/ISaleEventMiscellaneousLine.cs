using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a miscellaneous sale event.
    /// </summary>
    public interface ISaleEventMiscellaneousLine : ISaleEventFinancialLine
    {

    }
}
