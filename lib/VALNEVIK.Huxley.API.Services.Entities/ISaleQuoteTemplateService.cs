using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The SaleQuote templates of a company file.
    /// </summary>
    public interface ISaleQuoteTemplateService : IBusinessObjectService<ISaleQuoteTemplate>
    {
    }
}
