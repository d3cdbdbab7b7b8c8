/*
 * Registers one field rule for a payroll details expense line, requiring its expense payroll
 * category to exist, with denied severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details expense line entity.
    /// </summary>
    public class EmployeePayrollDetailsExpenseLineRuleCollection : RuleCollection<IEmployeePayrollDetailsExpenseLine>
    {
        /// <summary>
        /// Held as a literal string rather than resolved through ObjectDescriber, so it has to
        /// match the expense category property's name exactly; a mismatch is not a compile error.
        /// </summary>
        private const string PROPERTY_PAYROLL_CATEGORYID = "ExpensePayrollCategoryId";
        
        public EmployeePayrollDetailsExpenseLineRuleCollection()
        {
            Add(new BusinessRule(EmployeePayrollDetailsExpenseLineValidation.ValidateExpenseCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORYID, "Expense payroll category does not exist.", RuleType.Field));
        }
    }
}
