using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of PromptUserToCreateSaleEventFromTemplateAction.
    /// </summary>
    public interface ISAPIPromptUserToCreateSaleEventFromTemplateAction : IPromptUserToCreateSaleEventFromTemplateAction, ICloneable<ISAPIPromptUserToCreateSaleEventFromTemplateAction>
    {
    }
}
