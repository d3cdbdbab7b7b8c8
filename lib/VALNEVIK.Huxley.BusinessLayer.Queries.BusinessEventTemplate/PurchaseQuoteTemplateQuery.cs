using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the PurchaseQuoteTemplate records.
    /// </summary>
    public class PurchaseQuoteTemplateQuery : Query<ISAPIPurchaseQuoteTemplate>
    {
    }
}
