using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a TransferMoney transaction from its template.
    /// </summary>
    public class PromptUserToCreateMoneyTransferEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateTransferMoneyFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateTransferMoneyEvent;

        ISAPIPromptUserToCreateTransferMoneyFromTemplateAction ICloneable<ISAPIPromptUserToCreateTransferMoneyFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateTransferMoneyFromTemplateAction>();
        }
    }
}
