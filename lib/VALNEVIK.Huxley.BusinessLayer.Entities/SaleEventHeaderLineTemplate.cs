using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A header line of a sale template (a description only).
    /// </summary>
    public class SaleEventHeaderLineTemplate : SaleEventLineTemplateBase, ISaleEventHeaderLineTemplate
    {
    }
}
