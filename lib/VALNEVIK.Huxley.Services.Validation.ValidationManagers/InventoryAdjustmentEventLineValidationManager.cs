/*
 * Validates inventory adjustment event lines; the registration attribute and the generic base both
 * use IInventoryAdjustmentEventLine, and rules are added only in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryAdjustmentEventLineRuleCollection on IInventoryAdjustmentEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryAdjustmentEventLine))]
    public class InventoryAdjustmentEventLineValidationManager : ValidationManager<IInventoryAdjustmentEventLine>
    {
        /// <summary>
        /// Hands companyFile to the base constructor, which C# runs before this body.
        /// </summary>
        public InventoryAdjustmentEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is created with no arguments, so the rules it yields do not
            // depend on companyFile; the collection object is not kept after its Rules are passed
            // to AddBusinessRules.
            AddBusinessRules(new InventoryAdjustmentEventLineRuleCollection().Rules);
        }
    }
}
