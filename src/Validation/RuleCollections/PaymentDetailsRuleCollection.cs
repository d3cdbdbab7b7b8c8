/*
 * Rules for IPaymentDetails: PaymentMethodId is checked twice, for presence and for validity, and
 * Notes has a length limit. All three rules are errors.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaymentDetailsRuleCollection : RuleCollection<IPaymentDetails>
    {
        private const string PROPERTY_PAYMENT_METHOD_ID = "PaymentMethodId";
        private const string PROPERTY_NOTES = "Notes";

        public PaymentDetailsRuleCollection()
        {
            // Presence comes first, through the shared ForeignKeyRequired handler; the
            // entity-specific PaymentMethodIdIsValid check follows on the same property.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                Severity.Error,
                PROPERTY_PAYMENT_METHOD_ID,
                "This payment method does not exist.",
               RuleType.Default
            ));

            Add(new BusinessRule(
                new BusinessRuleHandler(PaymentDetailsValidation.PaymentMethodIdIsValid),
                Severity.Error,
                PROPERTY_PAYMENT_METHOD_ID,
                "PaymentDetails must have a valid PaymentMethodId.",
                RuleType.Default
            ));

            // The 255-character figure lives only in the message; no length is passed to
            // StringMaxLength here.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                Severity.Error,
                PROPERTY_NOTES,
                "Notes should not have more than 255 characters.",
                RuleType.Default
            ));
        }
    }
}
