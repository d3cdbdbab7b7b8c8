using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The published side of the PurchaseQuote template service.
    /// </summary>
    public interface IIntPurchaseQuoteTemplateService : IPurchaseQuoteTemplateService, IIntBusinessObjectService<IPurchaseQuoteTemplate>
    {
    }
}
