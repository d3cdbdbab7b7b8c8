using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a PurchaseQuote.
    /// </summary>
    public interface ISAPIPurchaseQuote : IPurchaseQuote, ICloneable<ISAPIPurchaseQuote>
    {
    }
}
