/*
 * Registers six Failure rules for an ISalePurchaseRoot. They cover the comment length, the
 * shipping method and the payment terms: the early-payment discount, the late-payment charge and
 * the two day counts. The bounds appear only in the messages: 2000 characters, 99.99 percent, and
 * 0 to 30 days. No limit is passed to any handler in this constructor. The length check comes from
 * CommonBusinessRules and the rest from SalePurchaseRootValidation.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SalePurchaseRoot
    /// </summary>
    public class SalePurchaseRootRuleCollection : RuleCollection<ISalePurchaseRoot>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SalePurchaseRootRuleCollection"/> class.
        /// </summary>
        public SalePurchaseRootRuleCollection()
        {
            // This is the same StringMaxLength handler that other collections use for the
            // 8-character EventId and the 20-character reference. Because no length argument is
            // passed, the 2000 appears here only in the message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Failure,
                    PROPERTY_COMMENT,
                    "Comment max length is 2000 characters."));

            // This rule is reported against ShippingMethodId, and its message says the referenced
            // method does not exist.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseRootValidation.ValidationShippingMethodExists),
                    Severity.Failure,
                    PROPERTY_SHIPPING_METHOD,
                    "Shipping method does not exist."));

            // The message caps the early-payment discount at 99.99%, so a discount of 100 falls
            // outside what it allows.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseRootValidation.ValidateDiscountForEarlyPayment),
                    Severity.Failure,
                    PROPERTY_DISCOUNT_FOR_EARLY_PAYMENT,
                    "% Discount cannot exceed 99.99%."));

            // The late-payment charge shares the 99.99% wording with the discount rule, but it has
            // its own handler and property.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseRootValidation.ValidateChargeForLatePaymentt),
                    Severity.Failure,
                    PROPERTY_CHARGE_FOR_LATE_PAYMENT,
                    "Finance Charge cannot exceed 99.99%."));

            // The two day-count rules use an identical message, 0 to 30. Only the property name,
            // here NumberOfDaysForDiscount, tells the two results apart.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseRootValidation.ValidateNumberOfDaysForDiscount),
                    Severity.Failure,
                    PROPERTY_NUMBER_OF_DAYS_FOR_DISCOUNT,
                    "Only 0 to 30 value are allowed."));

            // This is the balance-due counterpart of the rule above, told apart from it only by
            // NumberOfDaysForBalanceDue.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseRootValidation.ValidateNumberOfDaysForBalanceDue),
                    Severity.Failure,
                    PROPERTY_NUMBER_OF_DAYS_FOR_BALANCE_DUE,
                    "Only 0 to 30 value are allowed."));

        }

        #endregion

        #region Constants

       
        /// <summary>
        /// The property_ shipping_ method
        /// </summary>
        private const string PROPERTY_SHIPPING_METHOD = "ShippingMethodId";

        /// <summary>
        /// The property_ comment
        /// </summary>
        private const string PROPERTY_COMMENT = "Comment";

        /// <summary>
        /// The property_ number_ of_ days_ fo r_ discount
        /// </summary>
        private const string PROPERTY_NUMBER_OF_DAYS_FOR_DISCOUNT = "NumberOfDaysForDiscount";

        /// <summary>
        /// The property_ number_ of_ days_ fo r_ balance_ due
        /// </summary>
        private const string PROPERTY_NUMBER_OF_DAYS_FOR_BALANCE_DUE = "NumberOfDaysForBalanceDue";

        /// <summary>
        /// The property_ discount_ fo r_ early_ payment
        /// </summary>
        private const string PROPERTY_DISCOUNT_FOR_EARLY_PAYMENT = "DiscountForEarlyPayment";

        /// <summary>
        /// The property_ charg e_ fo r_ late_ payment
        /// </summary>
        private const string PROPERTY_CHARGE_FOR_LATE_PAYMENT = "ChargeForLatePayment";

        #endregion
    }
}
