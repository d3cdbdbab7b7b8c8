/*
 * Validates inventoried items by adding one rule collection's rules when constructed, under a
 * registration that names the same interface as the generic base.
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
    /// Runs the rules of InventoriedItemRuleCollection on IInventoriedItem.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoriedItem))]
    public class InventoriedItemValidationManager : ValidationManager<IInventoriedItem>
    {
        /// <summary>
        /// The base constructor receives companyFile and has finished before the body runs.
        /// </summary>
        public InventoriedItemValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new parameterless InventoriedItemRuleCollection is made for each manager, so rules
            // are not shared through this class.
            AddBusinessRules(new InventoriedItemRuleCollection().Rules);
        }
    }
}
