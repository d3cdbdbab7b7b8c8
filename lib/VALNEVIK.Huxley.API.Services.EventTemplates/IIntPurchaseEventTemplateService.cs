using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The published side of the PurchaseEvent template service.
    /// </summary>
    public interface IIntPurchaseEventTemplateService : IPurchaseEventTemplateService, IIntBusinessObjectService<IPurchaseEventTemplate>
    {
    }
}
