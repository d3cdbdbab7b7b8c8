using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a CashPaymentEvent transaction from its template.
    /// </summary>
    public class PromptUserToCreateCashPaymentEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateCashPaymentEvent;

        ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction ICloneable<ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction>();
        }
    }
}
