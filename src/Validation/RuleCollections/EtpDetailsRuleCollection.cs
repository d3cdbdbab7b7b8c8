/*
 * Defines error-severity syntax rules for ETP details: two range rules on the death benefit, one
 * on the payment date and one on the ETP code. Each property name is taken from a lambda over
 * IEtpDetails. The names are computed once when the type is first used, and a rename of a property
 * breaks compilation here.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.ValidationFramework.MultipleRuleValidations;

    using System.Linq.Expressions;

    /// <summary>
    /// The Etp Details Rule Collection.
    /// </summary>
    public class EtpDetailsRuleCollection : RuleCollection<IEtpDetails>
    {
        /// <summary>
        /// Death benefits.
        /// </summary>
        private static readonly string PROPERTY_DEATH_BENEFIT =
            ObjectDescriber.GetName<IEtpDetails, DeathBenefitType>(
                b => b.DeathBenefit);

        /// <summary>
        /// Payment Date.
        /// </summary>
        private static readonly string PROPERTY_PAYMENTDATE =
            ObjectDescriber.GetName<IEtpDetails, System.DateTime>(
                b => b.PaymentDate);

        /// <summary>
        /// Etp code.
        /// </summary>
        private static readonly string PROPERTY_ETPCODE =
            ObjectDescriber.GetName<IEtpDetails, EtpCodeType?>(
                b => b.EtpCode);

        /// <summary>
        /// Initializes a new instance of the <see cref="EtpDetailsRuleCollection" /> class.
        /// </summary>
        public EtpDetailsRuleCollection()
        {
            // IntegerMinValue and IntegerMaxValue are shared common rules and receive no bounds in
            // this call. The lower bound of 0 appears only in the message, so changing the message
            // text does not change what is checked.
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_DEATH_BENEFIT, "Death Benefit may not be less than 0.", RuleType.Syntax));
            // Kept as a separate rule from the minimum check, so values above and below the range
            // report different messages under the same property.
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_DEATH_BENEFIT, "Death Benefit value is outside the range.", RuleType.Syntax));
            // The message ties the payment date to the current payroll year. Which year counts as
            // current is decided by the delegate, not by anything in this collection.
            this.Add(new BusinessRule(EtpDetailsValidation.ValidatePaymentDate, Severity.Error, PROPERTY_PAYMENTDATE, "The Payment Date must be within the current payroll year.", RuleType.Syntax));
            // The EtpCodeType? type argument shows the code is nullable, so an absent code reaches
            // this rule; its message treats the code as required.
            this.Add(new BusinessRule(EtpDetailsValidation.ValidateEtpCode, Severity.Error, PROPERTY_ETPCODE, "ETP code entered is required.", RuleType.Syntax));
        }
    }
}
