using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The SaleOrder templates of a company file.
    /// </summary>
    public interface ISaleOrderTemplateService : IBusinessObjectService<ISaleOrderTemplate>
    {
    }
}
