using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A purchase line of the service layout: an amount, priced by the unit when it has units.</summary>
    public class PurchaseEventLine : PurchaseEventUnitLine, IPurchaseEventLine
    {
    }
}
