/*
 * Validates a payment method's description and type: five error rules require the description, cap
 * its length, forbid leading and trailing spaces and reject duplicates, while two warning rules
 * flag a description or type that is being used. Unlike the lambda-based collections, the property
 * names here are literal strings.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IPaymentMethod"/> business entity.
    /// </summary>
    public class PaymentMethodRuleCollection : RuleCollection<IPaymentMethod>
    {
        /// <summary>
        /// These literals must be kept in step with the IPaymentMethod member names by hand, since
        /// nothing ties them to the interface.
        /// </summary>
        private const string PROPERTY_PAYMENTMETHOD_DESCRIPTION = "Description";
        private const string PROPERTY_TYPE = "Type";

        /// <summary>
        /// This constructor creates the rule collection for the PaymentMethod business entity.
        /// </summary>
        /// <remarks>Rules can be added here to check if the PaymentMethod description field is supplied, and if it's a unique descripton.</remarks>
        public PaymentMethodRuleCollection()
        {
            Add(
                new BusinessRule(CommonBusinessRules.StringRequired,
                    Severity.Error, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "Please enter a Payment Method.", RuleType.None));

            // No length is passed in this call, so the 20-character figure in the message is not
            // enforced from this file.
            Add(
                new BusinessRule(CommonBusinessRules.StringMaxLength,
                    Severity.Error, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "Payment Method greater than 20 characters.", RuleType.None));

            // Severity.Warning, as with the type-in-use rule below; the other five rules are
            // errors.
            Add(
                new BusinessRule(PaymentMethodValidation.ValidatePaymentMethodDescriptionIsUsed,
                    Severity.Warning, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "Payment Method is being used.", RuleType.None));

            // Uniqueness is an error while the in-use check above is only a warning, though both
            // look at the description.
            Add(
                new BusinessRule(PaymentMethodValidation.ValidatePaymentMethodDescriptionIsUnique,
                    Severity.Error, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "The Payment Method is already in your list.", RuleType.None));

            Add(
                new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                    Severity.Error, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "A Payment Method cannot contain leading spaces.", RuleType.None));

            Add(
                new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                    Severity.Error, PROPERTY_PAYMENTMETHOD_DESCRIPTION, "A Payment Method cannot contain trailing spaces.", RuleType.None));

            Add(
                new BusinessRule(PaymentMethodValidation.ValidatePaymentMethodTypeIsUsed,
                    Severity.Warning, PROPERTY_TYPE, "The Payment Method type is being used.", RuleType.None));
        }
    }
}
