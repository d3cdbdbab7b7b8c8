using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A header line of a purchase template (a description only).
    /// </summary>
    public class PurchaseEventHeaderLineTemplate : PurchaseEventLineTemplateBase, IPurchaseEventHeaderLineTemplate
    {
    }
}
