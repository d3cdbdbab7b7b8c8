using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// A query over the SaleQuoteTemplate records.
    /// </summary>
    public class SaleQuoteTemplateQuery : Query<ISAPISaleQuoteTemplate>
    {
    }
}
