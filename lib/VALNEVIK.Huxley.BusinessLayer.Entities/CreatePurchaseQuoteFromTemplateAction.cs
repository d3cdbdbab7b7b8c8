/*
 * Fixes CreateFromTemplateAction to purchase quotes. ActionType replaces the base value 0 with
 * CreatePurchaseQuote, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreatePurchaseQuoteFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a PurchaseQuote transaction from its template.
    /// </summary>
    public class CreatePurchaseQuoteFromTemplateAction : CreateFromTemplateAction, ISAPICreatePurchaseQuoteFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseQuote;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreatePurchaseQuoteFromTemplateAction ICloneable<ISAPICreatePurchaseQuoteFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreatePurchaseQuoteFromTemplateAction>();
        }
    }
}
