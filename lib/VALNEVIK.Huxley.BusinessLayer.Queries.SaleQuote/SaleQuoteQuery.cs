using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// A query over the SaleQuote records.
    /// </summary>
    public class SaleQuoteQuery : Query<ISAPISaleQuote>
    {
    }
}
