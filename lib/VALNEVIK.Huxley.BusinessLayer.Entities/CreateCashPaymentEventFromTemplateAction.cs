/*
 * Fixes CreateFromTemplateAction to cash payments. ActionType overrides the base value 0 with
 * CreateCashPaymentEvent, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateCashPaymentEventFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a CashPaymentEvent transaction from its template.
    /// </summary>
    public class CreateCashPaymentEventFromTemplateAction : CreateFromTemplateAction, ISAPICreateCashPaymentEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateCashPaymentEvent;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type; the base class's own
        /// explicit Clone stays separate.
        /// </summary>
        ISAPICreateCashPaymentEventFromTemplateAction ICloneable<ISAPICreateCashPaymentEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateCashPaymentEventFromTemplateAction>();
        }
    }
}
