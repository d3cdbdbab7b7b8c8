using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a purchase in the miscellaneous layout.</summary>
    public class PurchaseEventMiscellaneousLine : PurchaseEventUnitLine, IPurchaseEventMiscellaneousLine
    {
    }
}
