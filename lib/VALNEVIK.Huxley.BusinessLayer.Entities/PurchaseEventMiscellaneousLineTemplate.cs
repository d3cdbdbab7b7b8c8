using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a miscellaneous purchase template.
    /// </summary>
    public class PurchaseEventMiscellaneousLineTemplate : PurchaseEventFinancialLineTemplate, IPurchaseEventMiscellaneousLineTemplate
    {
    }
}
