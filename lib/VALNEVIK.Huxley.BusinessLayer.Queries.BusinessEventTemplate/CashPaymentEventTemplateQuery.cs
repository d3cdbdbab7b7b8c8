using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the CashPaymentEventTemplate records.
    /// </summary>
    public class CashPaymentEventTemplateQuery : Query<ISAPICashPaymentEventTemplate>
    {
    }
}
