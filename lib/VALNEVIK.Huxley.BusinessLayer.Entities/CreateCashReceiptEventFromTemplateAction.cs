/*
 * Fixes CreateFromTemplateAction to cash receipts. ActionType replaces the base value 0 with
 * CreateCashReceiptEvent, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateCashReceiptEventFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a CashReceiptEvent transaction from its template.
    /// </summary>
    public class CreateCashReceiptEventFromTemplateAction : CreateFromTemplateAction, ISAPICreateCashReceiptEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateCashReceiptEvent;

        /// <summary>
        /// Explicit, so only callers holding this ICloneable type reach it; the base class's Clone
        /// is a separate member.
        /// </summary>
        ISAPICreateCashReceiptEventFromTemplateAction ICloneable<ISAPICreateCashReceiptEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateCashReceiptEventFromTemplateAction>();
        }
    }
}
