using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The published side of the PurchaseOrder template service.
    /// </summary>
    public interface IIntPurchaseOrderTemplateService : IPurchaseOrderTemplateService, IIntBusinessObjectService<IPurchaseOrderTemplate>
    {
    }
}
