using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of PromptUserToCreateCashReceiptEventFromTemplateAction.
    /// </summary>
    public interface ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction : IPromptUserToCreateCashReceiptEventFromTemplateAction, ICloneable<ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction>
    {
    }
}
