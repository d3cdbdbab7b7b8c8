using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the PurchaseQuote template service.
    /// </summary>
    public interface ISAPIPurchaseQuoteTemplateService : IIntPurchaseQuoteTemplateService, ISAPIBusinessObjectService<IPurchaseQuoteTemplate>
    {
    }
}
