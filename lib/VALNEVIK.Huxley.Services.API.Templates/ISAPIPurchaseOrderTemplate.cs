using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of PurchaseOrderTemplate.
    /// </summary>
    public interface ISAPIPurchaseOrderTemplate : IPurchaseOrderTemplate, ICloneable<ISAPIPurchaseOrderTemplate>
    {
    }
}
