using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a CashReceiptEvent transaction from its template.
    /// </summary>
    public class PromptUserToCreateCashReceiptEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateCashReceiptEvent;

        ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction ICloneable<ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction>();
        }
    }
}
