using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the CashReceiptEventTemplate records.
    /// </summary>
    public class CashReceiptEventTemplateQuery : Query<ISAPICashReceiptEventTemplate>
    {
    }
}
