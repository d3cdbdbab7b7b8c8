using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A subtotal line of a sale (shows the total of the lines above it).</summary>
    public class SaleEventSubTotalLine : SaleEventLineBase, ISaleEventSubTotalLine
    {

    }
}
