using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of PromptUserToCreateGeneralAccountingEventFromTemplateAction.
    /// </summary>
    public interface ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction : IPromptUserToCreateGeneralAccountingEventFromTemplateAction, ICloneable<ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
