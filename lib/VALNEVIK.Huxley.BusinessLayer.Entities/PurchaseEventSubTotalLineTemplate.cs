using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A subtotal line of a purchase template.
    /// </summary>
    public class PurchaseEventSubTotalLineTemplate : PurchaseEventLineTemplateBase, IPurchaseEventSubTotalLineTemplate
    {
    }
}
