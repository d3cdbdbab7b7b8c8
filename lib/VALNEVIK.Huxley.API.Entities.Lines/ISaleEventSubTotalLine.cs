using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A subtotal line of a sale event (shows the total of the lines above it).
    /// </summary>
    public interface ISaleEventSubTotalLine : ISaleEventLineBase
    {

    }
}
