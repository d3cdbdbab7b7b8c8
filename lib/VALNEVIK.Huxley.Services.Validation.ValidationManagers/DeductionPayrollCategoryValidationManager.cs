/*
 * Creates a ValidationManager bound to IDeductionPayrollCategory: the constructor hands the
 * company file to the base class and then adds the Rules of a fresh rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of DeductionPayrollCategoryRuleCollection on IDeductionPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IDeductionPayrollCategory))]
    public class DeductionPayrollCategoryValidationManager : ValidationManager<IDeductionPayrollCategory>
    {
        /// <summary>
        /// C# runs the base constructor, given the company file, before any rule is added.
        /// </summary>
        public DeductionPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are loaded once per instance, from a collection created just for it.
            AddBusinessRules(new DeductionPayrollCategoryRuleCollection().Rules);
        }
    }
}
