/*
 * Fixes CreateFromTemplateAction to sales. ActionType replaces the base value 0 with
 * CreateSaleEvent, and the explicit Clone returns the result of CloneAs typed as
 * ISAPICreateSaleEventFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a SaleEvent transaction from its template.
    /// </summary>
    public class CreateSaleEventFromTemplateAction : CreateFromTemplateAction, ISAPICreateSaleEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateSaleEvent;

        /// <summary>
        /// Explicit, so it is reached only through this ICloneable type, apart from the base
        /// class's Clone.
        /// </summary>
        ISAPICreateSaleEventFromTemplateAction ICloneable<ISAPICreateSaleEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateSaleEventFromTemplateAction>();
        }
    }
}
