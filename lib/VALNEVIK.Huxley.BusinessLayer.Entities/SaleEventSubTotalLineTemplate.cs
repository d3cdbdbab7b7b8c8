using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A subtotal line of a sale template.
    /// </summary>
    public class SaleEventSubTotalLineTemplate : SaleEventLineTemplateBase, ISaleEventSubTotalLineTemplate
    {
    }
}
