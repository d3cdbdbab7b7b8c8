/*
 * Fixes CreateFromTemplateAction to sale quotes. ActionType replaces the base value 0 with
 * CreateSaleQuote, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateSaleQuoteFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a SaleQuote transaction from its template.
    /// </summary>
    public class CreateSaleQuoteFromTemplateAction : CreateFromTemplateAction, ISAPICreateSaleQuoteFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleQuote;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreateSaleQuoteFromTemplateAction ICloneable<ISAPICreateSaleQuoteFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateSaleQuoteFromTemplateAction>();
        }
    }
}
