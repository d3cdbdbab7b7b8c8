using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the SaleOrderTemplate records.
    /// </summary>
    public class SaleOrderTemplateQuery : Query<ISAPISaleOrderTemplate>
    {
    }
}
