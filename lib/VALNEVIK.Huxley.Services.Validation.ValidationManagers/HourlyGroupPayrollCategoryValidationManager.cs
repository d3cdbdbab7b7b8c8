/*
 * Validates hourly group payroll categories, registered under the same interface it takes as its
 * generic argument, with one rule collection loaded during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of HourlyGroupPayrollCategoryRuleCollection on IHourlyGroupPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IHourlyGroupPayrollCategory))]
    public class HourlyGroupPayrollCategoryValidationManager : ValidationManager<IHourlyGroupPayrollCategory>
    {
        /// <summary>
        /// Forwards companyFile to the base; C# runs that base constructor before this body.
        /// </summary>
        public HourlyGroupPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction creates a new HourlyGroupPayrollCategoryRuleCollection with no
            // arguments and passes its Rules to AddBusinessRules; the collection object is not
            // stored.
            AddBusinessRules(new HourlyGroupPayrollCategoryRuleCollection().Rules);
        }
    }
}
