using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A subtotal line of a purchase: a description, no amount of its own.</summary>
    public class PurchaseEventSubTotalLine : PurchaseEventLineBase, IPurchaseEventSubTotalLine
    {
    }
}
