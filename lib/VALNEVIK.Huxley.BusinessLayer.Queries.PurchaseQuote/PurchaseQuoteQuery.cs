using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseQuote
{
    /// <summary>
    /// A query over the PurchaseQuote records.
    /// </summary>
    public class PurchaseQuoteQuery : Query<ISAPIPurchaseQuote>
    {
    }
}
