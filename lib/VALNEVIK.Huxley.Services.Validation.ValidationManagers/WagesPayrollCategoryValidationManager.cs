/*
 * Validates IWagesPayrollCategory objects for a company file with the rules of
 * WagesPayrollCategoryRuleCollection, added to the base ValidationManager in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of WagesPayrollCategoryRuleCollection on IWagesPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IWagesPayrollCategory))]
    public class WagesPayrollCategoryValidationManager : ValidationManager<IWagesPayrollCategory>
    {
        public WagesPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds its own collection, so its Rules are added exactly once per
            // instance.
            AddBusinessRules(new WagesPayrollCategoryRuleCollection().Rules);
        }
    }
}
