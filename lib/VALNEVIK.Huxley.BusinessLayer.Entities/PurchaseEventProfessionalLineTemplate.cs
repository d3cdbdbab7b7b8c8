using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a professional purchase template.
    /// </summary>
    public class PurchaseEventProfessionalLineTemplate : PurchaseEventFinancialLineTemplate, IPurchaseEventProfessionalLineTemplate
    {
    }
}
