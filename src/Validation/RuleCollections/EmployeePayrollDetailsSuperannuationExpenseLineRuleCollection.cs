/*
 * Attaches one error-severity syntax rule to superannuation expense lines, reported against the
 * line's payroll category id. Like the before-tax collection, the class is internal and can only
 * be constructed within its own assembly.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// The EmployeePayrollDetailsSuperannuationExpenseLineRule Collection.
    /// </summary>
    internal class EmployeePayrollDetailsSuperannuationExpenseLineRuleCollection : RuleCollection<IEmployeePayrollDetailsSuperannuationExpenseLine>
    {
        /// <summary>
        /// The superannuation expense payroll category id.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePayrollDetailsSuperannuationExpenseLine, int>(e => e.SuperannuationExpensePayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsSuperannuationExpenseLineRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollDetailsSuperannuationExpenseLineRuleCollection()
        {
            // This is the single rule in the collection, so a rejected line yields one Error
            // result under SuperannuationExpensePayrollCategoryId. Nothing else on the line is
            // checked here.
            this.Add(new BusinessRule(EmployeePayrollDetailsSuperannuationExpenseLineValidation.ValidatePayrollCategoryExists, Severity.Error, PROPERTY_PAYROLL_CATEGORY_ID, "Category no longer exists", RuleType.Syntax));
        }
    }
}
