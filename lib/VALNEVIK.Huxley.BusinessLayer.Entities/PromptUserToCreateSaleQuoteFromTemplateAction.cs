using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a SaleQuote transaction from its template.
    /// </summary>
    public class PromptUserToCreateSaleQuoteFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateSaleQuoteFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleQuote;

        ISAPIPromptUserToCreateSaleQuoteFromTemplateAction ICloneable<ISAPIPromptUserToCreateSaleQuoteFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateSaleQuoteFromTemplateAction>();
        }
    }
}
