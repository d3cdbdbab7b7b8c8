/*
 * Validates inventory pools by loading one rule collection at construction, under the same
 * interface used as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryPoolRuleCollection on IInventoryPool.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IInventoryPool))]
    public class InventoryPoolValidationManager : ValidationManager<IInventoryPool>
    {
        /// <summary>
        /// companyFile is forwarded to the base class, and no other state is held.
        /// </summary>
        public InventoryPoolValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new parameterless InventoryPoolRuleCollection supplies the rules; the collection
            // object is dropped after its Rules are read.
            AddBusinessRules(new InventoryPoolRuleCollection().Rules);
        }
    }
}
