/*
 * Declares range checks for ITerm. The two day counts use integer minimum and maximum rules, and
 * the two payment percentages use double minimum and maximum rules. Each property gets a separate
 * rule for each bound, so a value below zero and a value above the cap produce different messages.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Business rules specific to the <see cref="ITerm"/> entity type.
    /// </summary>
    public class TermRuleCollection : RuleCollection<ITerm>
    {
        // Property names.
        private const string PROPERTY_DISCOUNT_DAYS = "NumberOfDaysForDiscount";
        /// <summary>
        /// The property names are literals and must match ITerm's property names exactly.
        /// </summary>
        private const string PROPERTY_BALANCE_DUE_DAYS = "NumberOfDaysForBalanceDue";
        private const string PROPERTY_EARLY_PAYMENT_DISCOUNT = "DiscountForEarlyPayment";
        private const string PROPERTY_LATE_PAYMENT_CHARGE = "ChargeForLatePayment";

        /// <summary>
        /// Initializes a new instance of the <see cref="TermRuleCollection"/> class.
        /// </summary>
        public TermRuleCollection()
        {
            // The messages give the day range as 0 to 999, but no bound values are passed here, so
            // a change to the limits needs the messages updated separately.
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_DISCOUNT_DAYS, "NumberOfDaysForDiscount should not be less than 0.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_DISCOUNT_DAYS, "NumberOfDaysForDiscount should not be more than 999.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_BALANCE_DUE_DAYS, "NumberOfDaysForBalanceDue should not be less than 0.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_BALANCE_DUE_DAYS, "NumberOfDaysForBalanceDue should not be more than 999.", RuleType.Validation));
            // The percentage fields use the Double variants, while the day counts use the Integer
            // ones. The messages give 0.00 to 99.99 as the allowed range.
            this.Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_EARLY_PAYMENT_DISCOUNT, "DiscountForEarlyPayment should not be less than 0.00.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_EARLY_PAYMENT_DISCOUNT, "DiscountForEarlyPayment should not be more than 99.99.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_LATE_PAYMENT_CHARGE, "ChargeForLatePayment should not be less than 0.00.", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_LATE_PAYMENT_CHARGE, "ChargeForLatePayment should not be more than 99.99.", RuleType.Validation));
        }
    }
}
