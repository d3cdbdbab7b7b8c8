/*
 * Holds the single validation rule for a user-defined superannuation expense line: an error raised
 * against the line's payroll category id when ValidateSuperannuationExpenseCategoryExists rejects
 * it. The message matches the one used by the deduction line collections, so the entity type and
 * property name are what distinguish these errors.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Represents the validation rule collection for the <see cref="IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine"/> business entity.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineRuleCollection : RuleCollection<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine>
    {
        /// <summary>
        /// Computed once when the type is initialized; the lambda ties the reported name to
        /// SuperannuationExpensePayrollCategoryId instead of a hand-written string.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORYID = ObjectDescriber.GetName<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine, int>
                                                                       (e => e.SuperannuationExpensePayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineRuleCollection()
        {
            Add(
                new BusinessRule(EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineValidation.ValidateSuperannuationExpenseCategoryExists,
                                 Severity.Error,
                                 PROPERTY_PAYROLL_CATEGORYID,
                                 "Payroll category does not exist.",
                                 RuleType.None));
        }
    }
}
