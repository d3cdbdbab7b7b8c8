/*
 * Registers one field rule for a user-defined deduction line in payroll details, requiring its
 * deduction category to exist, with denied severity.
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
    /// Class to hold business rules for the payroll details user defined deduction line entity.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedDeductionLineRuleCollection: RuleCollection<IEmployeePayrollDetailsUserDefinedDeductionLine>
    {
        //Constants
        private const string PROPERTY_PAYROLL_CATEGORYID = "DeductionPayrollCategoryId";

        public EmployeePayrollDetailsUserDefinedDeductionLineRuleCollection()
        {
            // Uses the same literal "DeductionPayrollCategoryId" as the standard deduction line
            // collection but a separate validation class; the string is not checked against the
            // interface by the compiler.
            Add(new BusinessRule(EmployeePayrollDetailsUserDefinedDeductionLineValidation.ValidateDeductionCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORYID, "Deduction payroll category does not exist.", RuleType.Field));
        }
    }
}
