using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a SaleEvent transaction from its template.
    /// </summary>
    public class PromptUserToCreateSaleEventFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreateSaleEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleEvent;

        ISAPIPromptUserToCreateSaleEventFromTemplateAction ICloneable<ISAPIPromptUserToCreateSaleEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreateSaleEventFromTemplateAction>();
        }
    }
}
