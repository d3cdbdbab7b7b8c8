/*
 * Fixes CreateFromTemplateAction to sale orders. ActionType replaces the base value 0 with
 * CreateSaleOrder, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateSaleOrderFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a SaleOrder transaction from its template.
    /// </summary>
    public class CreateSaleOrderFromTemplateAction : CreateFromTemplateAction, ISAPICreateSaleOrderFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleOrder;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreateSaleOrderFromTemplateAction ICloneable<ISAPICreateSaleOrderFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateSaleOrderFromTemplateAction>();
        }
    }
}
