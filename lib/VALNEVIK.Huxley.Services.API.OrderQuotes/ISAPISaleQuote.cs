using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a SaleQuote.
    /// </summary>
    public interface ISAPISaleQuote : ISaleQuote, ICloneable<ISAPISaleQuote>
    {
    }
}
