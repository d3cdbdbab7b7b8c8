using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a PurchaseEvent transaction from its template.
    /// </summary>
    public class PromptUserToCreatePurchaseEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreatePurchaseEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseEvent;

        ISAPIPromptUserToCreatePurchaseEventFromTemplateAction ICloneable<ISAPIPromptUserToCreatePurchaseEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreatePurchaseEventFromTemplateAction>();
        }
    }
}
