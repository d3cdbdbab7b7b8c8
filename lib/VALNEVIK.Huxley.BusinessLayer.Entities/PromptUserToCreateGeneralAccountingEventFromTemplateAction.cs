using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a GeneralAccountingEvent transaction from its template.
    /// </summary>
    public class PromptUserToCreateGeneralAccountingEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateGeneralAccountingEvent;

        ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction ICloneable<ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction>();
        }
    }
}
