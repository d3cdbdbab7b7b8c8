using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The published side of the SaleEvent template service.
    /// </summary>
    public interface IIntSaleEventTemplateService : ISaleEventTemplateService, IIntBusinessObjectService<ISaleEventTemplate>
    {
    }
}
