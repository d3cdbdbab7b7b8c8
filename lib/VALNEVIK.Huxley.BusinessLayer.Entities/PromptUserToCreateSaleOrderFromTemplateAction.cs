using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a SaleOrder transaction from its template.
    /// </summary>
    public class PromptUserToCreateSaleOrderFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateSaleOrderFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleOrder;

        ISAPIPromptUserToCreateSaleOrderFromTemplateAction ICloneable<ISAPIPromptUserToCreateSaleOrderFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateSaleOrderFromTemplateAction>();
        }
    }
}
