/*
 * Fixes CreateFromTemplateAction to purchases. ActionType replaces the base value 0 with
 * CreatePurchaseEvent, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreatePurchaseEventFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a PurchaseEvent transaction from its template.
    /// </summary>
    public class CreatePurchaseEventFromTemplateAction : CreateFromTemplateAction, ISAPICreatePurchaseEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseEvent;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreatePurchaseEventFromTemplateAction ICloneable<ISAPICreatePurchaseEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreatePurchaseEventFromTemplateAction>();
        }
    }
}
