using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The published side of the SaleQuote template service.
    /// </summary>
    public interface IIntSaleQuoteTemplateService : ISaleQuoteTemplateService, IIntBusinessObjectService<ISaleQuoteTemplate>
    {
    }
}
