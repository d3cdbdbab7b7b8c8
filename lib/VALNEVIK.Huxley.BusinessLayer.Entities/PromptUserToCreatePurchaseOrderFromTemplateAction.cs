using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that prompts the user to create a PurchaseOrder transaction from its template.
    /// </summary>
    public class PromptUserToCreatePurchaseOrderFromTemplateAction : CreateFromTemplateAction, ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseOrder;

        ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction ICloneable<ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction>();
        }
    }
}
