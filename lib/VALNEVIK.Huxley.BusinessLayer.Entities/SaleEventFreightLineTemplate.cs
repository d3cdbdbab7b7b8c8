using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The freight line of a sale template.
    /// </summary>
    public class SaleEventFreightLineTemplate : SaleEventFinancialLineTemplate, ISaleEventFreightLineTemplate
    {
    }
}
