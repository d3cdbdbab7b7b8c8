using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of SaleOrderTemplate.
    /// </summary>
    public interface ISAPISaleOrderTemplate : ISaleOrderTemplate, ICloneable<ISAPISaleOrderTemplate>
    {
    }
}
