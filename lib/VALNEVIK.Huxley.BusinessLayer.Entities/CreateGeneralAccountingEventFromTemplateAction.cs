/*
 * Fixes CreateFromTemplateAction to general accounting entries. ActionType replaces the base value
 * 0 with CreateGeneralAccountingEvent, and the explicit Clone returns the result of CloneAs typed
 * as ISAPICreateGeneralAccountingEventFromTemplateAction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that creates a GeneralAccountingEvent transaction from its template.
    /// </summary>
    public class CreateGeneralAccountingEventFromTemplateAction : CreateFromTemplateAction, ISAPICreateGeneralAccountingEventFromTemplateAction
    {
        public override ActionTemplateType ActionType => ActionTemplateType.CreateGeneralAccountingEvent;

        /// <summary>
        /// Explicit, so it is called only through this ICloneable type; the inherited explicit
        /// Clone for the base interface stays separate.
        /// </summary>
        ISAPICreateGeneralAccountingEventFromTemplateAction ICloneable<ISAPICreateGeneralAccountingEventFromTemplateAction>.Clone()
        {
            return CloneAs<ISAPICreateGeneralAccountingEventFromTemplateAction>();
        }
    }
}
