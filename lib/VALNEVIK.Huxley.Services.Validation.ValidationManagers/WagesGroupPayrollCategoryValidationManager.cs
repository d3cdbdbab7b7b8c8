/*
 * Validates IWagesGroupPayrollCategory objects, the type its attribute names, by adding the rules
 * of WagesGroupPayrollCategoryRuleCollection to the base ValidationManager for the given company
 * file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of WagesGroupPayrollCategoryRuleCollection on IWagesGroupPayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IWagesGroupPayrollCategory))]
    public class WagesGroupPayrollCategoryValidationManager : ValidationManager<IWagesGroupPayrollCategory>
    {
        public WagesGroupPayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rules come from a collection built for this manager alone and are added once,
            // after the base constructor has run.
            AddBusinessRules(new WagesGroupPayrollCategoryRuleCollection().Rules);
        }
    }
}
