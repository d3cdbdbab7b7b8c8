using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreatePurchaseEventFromTemplateAction.
    /// </summary>
    public interface ISAPICreatePurchaseEventFromTemplateAction : ICreatePurchaseEventFromTemplateAction, ICloneable<ISAPICreatePurchaseEventFromTemplateAction>
    {
    }
}
