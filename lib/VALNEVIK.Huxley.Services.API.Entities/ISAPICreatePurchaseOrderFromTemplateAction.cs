using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreatePurchaseOrderFromTemplateAction.
    /// </summary>
    public interface ISAPICreatePurchaseOrderFromTemplateAction : ICreatePurchaseOrderFromTemplateAction, ICloneable<ISAPICreatePurchaseOrderFromTemplateAction>
    {
    }
}
