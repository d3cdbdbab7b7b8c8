using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of PurchaseQuoteTemplate.
    /// </summary>
    public interface ISAPIPurchaseQuoteTemplate : IPurchaseQuoteTemplate, ICloneable<ISAPIPurchaseQuoteTemplate>
    {
    }
}
