/*
 * Loads the rules of SuperannuationDeductionPayrollCategoryRuleCollection into a ValidationManager
 * for ISuperannuationDeductionPayrollCategory on construction. The attribute's type and the
 * generic argument are the same interface, so change both together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SuperannuationDeductionPayrollCategoryRuleCollection on ISuperannuationDeductionPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISuperannuationDeductionPayrollCategory))]
    public class SuperannuationDeductionPayrollCategoryValidationManager : ValidationManager<ISuperannuationDeductionPayrollCategory>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it completes before the body
        /// runs.
        /// </summary>
        public SuperannuationDeductionPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own rule collection; only its Rules reach the base, so the
            // collection object itself is not kept.
            AddBusinessRules(new SuperannuationDeductionPayrollCategoryRuleCollection().Rules);
        }
    }
}
