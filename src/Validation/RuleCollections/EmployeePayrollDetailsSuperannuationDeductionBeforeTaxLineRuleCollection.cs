/*
 * Attaches one error-severity syntax rule to before-tax superannuation deduction lines, reported
 * against the line's payroll category id. The class is declared internal, so unlike the public
 * after-tax collection it can only be constructed within its own assembly.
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
    /// The EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRule Collection.
    /// </summary>
    internal class EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRuleCollection : RuleCollection<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// The superannuation deduction before tax payroll category id property.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine, int>(e => e.SuperannuationDeductionBeforeTaxPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRuleCollection()
        {
            // This is the single rule in the collection. A rejected line produces an Error result
            // under SuperannuationDeductionBeforeTaxPayrollCategoryId, and no other property of
            // the line is checked here.
            this.Add(new BusinessRule(EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineValidation.ValidatePayrollCategoryExists, Severity.Error, PROPERTY_PAYROLL_CATEGORY_ID, "Category no longer exists", RuleType.Syntax));
        }
    }
}
