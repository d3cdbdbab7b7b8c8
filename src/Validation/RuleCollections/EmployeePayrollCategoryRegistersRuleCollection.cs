/*
 * Sets up two error-severity syntax rules for payroll category register records. According to
 * their messages, one requires the employee payroll details id to exist and the other requires the
 * payroll category id to exist. Each rule reports against its own property.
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
    /// Rule collection for <see cref="IEmployeePayrollCategoryRegisters" />.
    /// </summary>
    public class EmployeePayrollCategoryRegistersRuleCollection : RuleCollection<IEmployeePayrollCategoryRegisters>
    {
        /// <summary>
        /// Both names are taken from property-access lambdas and are evaluated once, when the class
        /// is first used. Renaming either property therefore shows up as a compile error here
        /// rather than as a mismatched string.
        /// </summary>
        private static readonly string PROPERTY_EMPLOYEEPAYROLLDETAILSID = ObjectDescriber.GetName<IEmployeePayrollCategoryRegisters, int>(r => r.EmployeePayrollDetailsId);
        private static readonly string PROPERTY_PAYROLLCATEGORYID = ObjectDescriber.GetName<IEmployeePayrollCategoryRegisters, int>(r => r.PayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollCategoryRegistersRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollCategoryRegistersRuleCollection()
        {
            this.Add(new BusinessRule(
                EmployeePayrollCategoryRegistersValidation.EmployeePayrollDetailsIdExists,
                Severity.Error,
                PROPERTY_EMPLOYEEPAYROLLDETAILSID,
                "Employee Payroll Details Id must exist",
                RuleType.Syntax));

            // This rule reports under PayrollCategoryId, separate from the details-id rule above.
            // A failure therefore points at the specific field instead of at the record as a
            // whole.
            this.Add(new BusinessRule(
                EmployeePayrollCategoryRegistersValidation.EmployeePayrollCategoryIdExists,
                Severity.Error,
                PROPERTY_PAYROLLCATEGORYID,
                "Employee Payroll Category Id must exist",
                RuleType.Syntax));
        }
    }
}
