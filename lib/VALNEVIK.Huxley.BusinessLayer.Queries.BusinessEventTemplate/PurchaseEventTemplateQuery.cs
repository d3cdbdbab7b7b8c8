using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the PurchaseEventTemplate records.
    /// </summary>
    public class PurchaseEventTemplateQuery : Query<ISAPIPurchaseEventTemplate>
    {
    }
}
