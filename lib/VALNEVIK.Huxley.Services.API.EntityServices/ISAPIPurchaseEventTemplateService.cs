using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the PurchaseEvent template service.
    /// </summary>
    public interface ISAPIPurchaseEventTemplateService : IIntPurchaseEventTemplateService, ISAPIBusinessObjectService<IPurchaseEventTemplate>
    {
    }
}
