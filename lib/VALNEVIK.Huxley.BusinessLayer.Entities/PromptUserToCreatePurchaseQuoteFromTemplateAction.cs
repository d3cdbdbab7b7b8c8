using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a PurchaseQuote transaction from its template.
    /// </summary>
    public class PromptUserToCreatePurchaseQuoteFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseQuote;

        ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction ICloneable<ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction>();
        }
    }
}
