/*
 * Validates expense payroll category entities; the attribute and the generic base name the same
 * interface, and construction is the only place rules are added.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ExpensePayrollCategoryRuleCollection on IExpensePayrollCategory.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IExpensePayrollCategory))]
    public class ExpensePayrollCategoryValidationManager : ValidationManager<IExpensePayrollCategory>
    {
        /// <summary>
        /// The base constructor receives companyFile unchanged and runs before the rule
        /// registration line.
        /// </summary>
        public ExpensePayrollCategoryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection object is created each time a manager is constructed, and its
            // Rules are passed to the inherited AddBusinessRules.
            AddBusinessRules(new ExpensePayrollCategoryRuleCollection().Rules);
        }
    }
}
