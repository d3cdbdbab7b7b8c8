using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The freight line of a purchase template.
    /// </summary>
    public class PurchaseEventFreightLineTemplate : PurchaseEventFinancialLineTemplate, IPurchaseEventFreightLineTemplate
    {
    }
}
