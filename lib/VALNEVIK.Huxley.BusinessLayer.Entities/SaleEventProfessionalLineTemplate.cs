using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a professional sale template.
    /// </summary>
    public class SaleEventProfessionalLineTemplate : SaleEventFinancialLineTemplate, ISaleEventProfessionalLineTemplate
    {
    }
}
