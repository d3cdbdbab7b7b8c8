/*
 * Gives before-tax superannuation deduction lines on a pay liability event one error-severity
 * syntax rule. The rule requires the referenced payroll category to exist and reports against the
 * line's category id property.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    /// <summary>
    /// The PayLiabilityEventSuperannuationDeductionBeforeTaxLine RuleCollection
    /// </summary>
    public class PayLiabilityEventSuperannuationDeductionBeforeTaxLineRuleCollection : RuleCollection<IPayLiabilityEventSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// Superannuation Deduction Before Tax Payroll Category Id
        /// </summary>
        private static readonly string PROPERTY_SUPERANNUATIONDEDUCTIONBEFORETAXPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventSuperannuationDeductionBeforeTaxLine, int>(e => e.SuperannuationDeductionBeforeTaxPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventSuperannuationDeductionBeforeTaxLineRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventSuperannuationDeductionBeforeTaxLineRuleCollection()
        {
            // The message matches the after-tax and plain deduction line collections word for
            // word. A result is therefore tied to this collection by its property name,
            // SuperannuationDeductionBeforeTaxPayrollCategoryId.
            this.Add(new BusinessRule(PayLiabilityEventSuperannuationDeductionBeforeTaxLineValidation.ValidateSuperannuationDeductionBeforeTaxPayrollCategoryIdExists, Severity.Error, PROPERTY_SUPERANNUATIONDEDUCTIONBEFORETAXPAYROLLCATEGORYID, "Deduction Payroll Category foreign key must exist.", RuleType.Syntax));
        }
    }
}
