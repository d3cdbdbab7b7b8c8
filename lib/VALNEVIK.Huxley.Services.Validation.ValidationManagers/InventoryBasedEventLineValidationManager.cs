/*
 * Validates inventory-based event lines, an interface from the business layer namespace rather
 * than the entities namespace, by adding one rule collection when constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryBasedEventLineRuleCollection on IInventoryBasedEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryBasedEventLine))]
    public class InventoryBasedEventLineValidationManager : ValidationManager<IInventoryBasedEventLine>
    {
        /// <summary>
        /// Passes companyFile to the base constructor, which runs before the rules are added.
        /// </summary>
        public InventoryBasedEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The parameterless rule collection is built anew per manager, so no rule state is
            // shared through this class.
            AddBusinessRules(new InventoryBasedEventLineRuleCollection().Rules);
        }
    }
}
