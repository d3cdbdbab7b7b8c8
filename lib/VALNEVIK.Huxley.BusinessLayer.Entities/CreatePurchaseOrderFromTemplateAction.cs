/*
 * Fixes CreateFromTemplateAction to purchase orders. ActionType replaces the base value 0 with
 * CreatePurchaseOrder, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreatePurchaseOrderFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a PurchaseOrder transaction from its template.
    /// </summary>
    public class CreatePurchaseOrderFromTemplateAction : CreateFromTemplateAction, ISAPICreatePurchaseOrderFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreatePurchaseOrder;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreatePurchaseOrderFromTemplateAction ICloneable<ISAPICreatePurchaseOrderFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreatePurchaseOrderFromTemplateAction>();
        }
    }
}
