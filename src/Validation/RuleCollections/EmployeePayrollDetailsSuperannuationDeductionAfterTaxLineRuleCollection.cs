/*
 * Attaches one error-severity syntax rule to the after-tax superannuation deduction line
 * collection. It reports against the line's payroll category id, with a message saying the
 * category no longer exists.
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
    /// The EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineRule Collection.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineRuleCollection : RuleCollection<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// The superannuation deduction after tax payroll category id.
        /// </summary>
        private static readonly string PROPERTY_PAYROLL_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine, int>(e => e.SuperannuationDeductionAfterTaxPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineRuleCollection" /> class.
        /// </summary>
        public EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineRuleCollection()
        {
            // This is the only rule the collection adds. A line the delegate rejects yields an
            // Error result under the property name derived above, and no other property of the
            // line is checked here.
            this.Add(new BusinessRule(EmployeePayrollDetailsSuperannuationDeductionAfterTaxLineValidation.ValidatePayrollCategoryExists, Severity.Error, PROPERTY_PAYROLL_CATEGORY_ID, "Category no longer exists", RuleType.Syntax));
        }
    }
}
