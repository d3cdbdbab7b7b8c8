using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The actions that create a SaleQuote transaction from a template.
    /// </summary>
    public interface ICreateSaleQuoteFromTemplateActionService : IBusinessObjectService<ICreateSaleQuoteFromTemplateAction>
    {
    }
}
