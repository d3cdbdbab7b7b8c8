using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the SaleEventTemplate records.
    /// </summary>
    public class SaleEventTemplateQuery : Query<ISAPISaleEventTemplate>
    {
    }
}
