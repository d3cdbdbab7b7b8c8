/*
 * Builds the validation manager for entitlement payroll categories. The attribute names the same
 * interface as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EntitlementPayrollCategoryRuleCollection on IEntitlementPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEntitlementPayrollCategory))]
    public class EntitlementPayrollCategoryValidationManager : ValidationManager<IEntitlementPayrollCategory>
    {
        /// <summary>
        /// companyFile is forwarded unchanged to the base constructor.
        /// </summary>
        public EntitlementPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per instance supplies the Rules, and the object itself is not kept.
            AddBusinessRules(new EntitlementPayrollCategoryRuleCollection().Rules);
        }
    }
}
