using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a purchase in the professional layout.</summary>
    public class PurchaseEventProfessionalLine : PurchaseEventUnitLine, IPurchaseEventProfessionalLine
    {
    }
}
