/*
 * Validates non-financial inventory event lines by loading one rule collection at construction,
 * under a registration naming the same interface as the generic base.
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
    /// Runs the rules of NonFinancialInventoryEventLineRuleCollection on INonFinancialInventoryEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(INonFinancialInventoryEventLine))]
    public class NonFinancialInventoryEventLineValidationManager : ValidationManager<INonFinancialInventoryEventLine>
    {
        /// <summary>
        /// Forwards companyFile to the base class, whose constructor runs first.
        /// </summary>
        public NonFinancialInventoryEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new NonFinancialInventoryEventLineRuleCollection is created with no arguments for
            // each manager instance; only its Rules are passed on, and the collection itself is
            // not stored.
            AddBusinessRules(new NonFinancialInventoryEventLineRuleCollection().Rules);
        }
    }
}
