using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The published side of the SaleOrder template service.
    /// </summary>
    public interface IIntSaleOrderTemplateService : ISaleOrderTemplateService, IIntBusinessObjectService<ISaleOrderTemplate>
    {
    }
}
