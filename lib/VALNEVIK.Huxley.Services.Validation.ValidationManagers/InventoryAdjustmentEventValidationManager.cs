/*
 * Validates inventory adjustment events, the header side of the adjustment lines handled by their
 * own manager, by loading one rule collection during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryAdjustmentEventRuleCollection on IInventoryAdjustmentEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryAdjustmentEvent))]
    public class InventoryAdjustmentEventValidationManager : ValidationManager<IInventoryAdjustmentEvent>
    {
        /// <summary>
        /// companyFile goes unchanged to the base class, whose constructor completes first.
        /// </summary>
        public InventoryAdjustmentEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates a fresh InventoryAdjustmentEventRuleCollection with no
            // arguments; only its Rules reach AddBusinessRules, and the collection is not stored.
            AddBusinessRules(new InventoryAdjustmentEventRuleCollection().Rules);
        }
    }
}
