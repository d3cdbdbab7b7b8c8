/*
 * Fixes CreateFromTemplateAction to money transfers. ActionType replaces the base value 0 with
 * CreateTransferMoneyEvent, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateTransferMoneyFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a TransferMoney transaction from its template.
    /// </summary>
    public class CreateTransferMoneyEventFromTemplateAction : CreateFromTemplateAction, ISAPICreateTransferMoneyFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateTransferMoneyEvent;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreateTransferMoneyFromTemplateAction ICloneable<ISAPICreateTransferMoneyFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateTransferMoneyFromTemplateAction>();
        }
    }
}
