using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the PurchaseOrderTemplate records.
    /// </summary>
    public class PurchaseOrderTemplateQuery : Query<ISAPIPurchaseOrderTemplate>
    {
    }
}
