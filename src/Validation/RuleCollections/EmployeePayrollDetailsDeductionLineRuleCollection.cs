/*
 * Registers one field rule for a payroll details deduction line, requiring its deduction payroll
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
    /// Class to hold business rules for the payroll details deduction line entity.
    /// </summary>
    public class EmployeePayrollDetailsDeductionLineRuleCollection : RuleCollection<IEmployeePayrollDetailsDeductionLine>
    {
        //Constants
        private const string PROPERTY_PAYROLL_CATEGORYID = "DeductionPayrollCategoryId";
        
        public EmployeePayrollDetailsDeductionLineRuleCollection()
        {
            // The property is named by a string literal rather than through ObjectDescriber, so
            // the compiler does not check it against the interface, and it must be kept in step
            // with the property name by hand.
            Add(new BusinessRule(EmployeePayrollDetailsDeductionLineValidation.ValidateDeductionCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORYID, "Deduction payroll category does not exist.", RuleType.Field));
        }
    }
}
