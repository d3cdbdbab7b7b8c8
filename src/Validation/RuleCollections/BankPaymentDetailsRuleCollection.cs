/*
 * Declares the rule set for bank payment details. The constructor registers six BusinessRule
 * entries with the base RuleCollection, and each one pairs a handler delegate with a severity, the
 * name of the property it reports against, a message and a RuleType. Three of the six rules target
 * AccountName, so one bad value can produce several messages against the same property. No pattern
 * or length limit is passed in here, and the message text is the only place in this class that
 * states the expected format or bound.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BankPaymentDetailsRuleCollection : RuleCollection<IBankPaymentDetails>
    {
        /// <summary>
        /// Property names are plain strings, so they must match the IBankPaymentDetails member
        /// names exactly; a rename on the interface is not caught at compile time.
        /// </summary>
        private const string PROPERTY_BANK_NUMBER = "BankNumber";
        private const string PROPERTY_ACCOUNT_NUMBER = "AccountNumber";
        private const string PROPERTY_ACCOUNT_NAME = "AccountName";
        private const string PROPERTY_CHEQUE_NUMBER = "ChequeNumber";

        public BankPaymentDetailsRuleCollection()
            : base()
        {
            // Only this rule and the next one pass a ValidationCodes value and a trailing false;
            // the four later rules use the shorter overload without them.
            Add(new BusinessRule(
                        new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                        Severity.Envelope,
                        PROPERTY_BANK_NUMBER,
                        "BankNumber should be in 999-999 format.",
                        RuleType.Rule,
                        ValidationCodes.BankNumberFormatIsInvalid,
                        false
            ));

            Add(new BusinessRule(
                        new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                        Severity.Envelope,
                        PROPERTY_ACCOUNT_NUMBER,
                        "AccountNumber format is invalid.",
                        RuleType.Rule,
                        ValidationCodes.AccountNumberIsInvalid,
                        false
            ));

            // AccountName is checked by the BankPaymentDetailsValidation handler, not by the
            // shared CommonBusinessRules regex check used for the two number fields above.
            Add(new BusinessRule(
                        new BusinessRuleHandler(BankPaymentDetailsValidation.RegularExpressionMatch),
                        Severity.Envelope,
                        PROPERTY_ACCOUNT_NAME,
                        "AccountName format is invalid.",
                        RuleType.Rule
            ));

            Add(new BusinessRule(
                        new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                        Severity.Envelope,
                        PROPERTY_ACCOUNT_NAME,
                        "AccountName should not have more than 32/20 characters.",
                        RuleType.Rule
            ));

            Add(new BusinessRule(
                        new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                        Severity.Envelope,
                        PROPERTY_CHEQUE_NUMBER,
                        "ChequeNumber should not have more than 25 characters.",
                        RuleType.Rule
            ));

            Add(new BusinessRule(
                        new BusinessRuleHandler(BankPaymentDetailsValidation.UpperCaseRequired),
                        Severity.Envelope,
                        PROPERTY_ACCOUNT_NAME,
                        "Cheque Account name should be upper case",
                        RuleType.Rule
            ));
        }
    }
}
