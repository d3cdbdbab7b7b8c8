/*
 * Gives after-tax superannuation deduction lines on a pay liability event one error-severity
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
    /// The PayLiabilityEventSuperannuationDeductionAfterTaxLine RuleCollection
    /// </summary>
    public class PayLiabilityEventSuperannuationDeductionAfterTaxLineRuleCollection : RuleCollection<IPayLiabilityEventSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// Superannuation Deduction After Tax Payroll Category Id
        /// </summary>
        private static readonly string PROPERTY_SUPERANNUATIONDEDUCTIONAFTERTAXPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventSuperannuationDeductionAfterTaxLine, int>(e => e.SuperannuationDeductionAfterTaxPayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventSuperannuationDeductionAfterTaxLineRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventSuperannuationDeductionAfterTaxLineRuleCollection()
        {
            // The message is the same text used by the plain deduction line collection, so results
            // from the two can only be told apart by their property names, not by message.
            this.Add(new BusinessRule(PayLiabilityEventSuperannuationDeductionAfterTaxLineValidation.ValidateSuperannuationDeductionAfterTaxPayrollCategoryIdExists, Severity.Error, PROPERTY_SUPERANNUATIONDEDUCTIONAFTERTAXPAYROLLCATEGORYID, "Deduction Payroll Category foreign key must exist.", RuleType.Syntax));
        }
    }
}
