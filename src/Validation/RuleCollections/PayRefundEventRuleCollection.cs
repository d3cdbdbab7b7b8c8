/*
 * Rules for IPayRefundEvent, built over literal property names. The constructor adds eight rules.
 * AccountId gets a required check, a cash-account check and a currency check, and CardId gets a
 * customer check. EventId gets a duplicate-number warning, Lines may hold only one refund-for-sale
 * line, and Address and Amount get length and precision checks.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Events;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayRefundEventRuleCollection : RuleCollection<IPayRefundEvent>
    {
        /// <summary>
        /// Literal names instead of lambdas, so each must match the member on IPayRefundEvent by
        /// hand; only the string values reach the rules, and the constants' own names do not.
        /// </summary>
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_EVENTID = "EventId";
        private const string PROPETY_LINES = "Lines";
        private const string PROPETY_ADDRESS = "Address";
        private const string PROPETY_AMOUNT = "Amount";

        public PayRefundEventRuleCollection()
        {
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account required",
                    RuleType.Default
                ));

            // AccountId collects three errors here: required, this cash-account check, and the
            // foreign-currency check further down.
            Add(new BusinessRule(
                    new BusinessRuleHandler(CashEventValidation.ValidationAccountIsCashAccount),
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account must be a cash account",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(PayRefundEventValidation.CardIsCustomer),
                    Severity.Error,
                    PROPERTY_CARDID,
                    "CardId must be a customer",
                    RuleType.Default
            ));


            // Same handler as the cheque-number warning on pay-bill events; here its message calls
            // the number a journal number.
            Add(new BusinessRule(
                   new BusinessRuleHandler(BaseTransferEventValidation.ValidationDuplicateChequeNumber),
                   Severity.Warning,
                   PROPERTY_EVENTID,
                   "Duplicate journal number warning",
                   RuleType.Default
             ));

            // Checked against Lines as a whole; per the message, at most one refund-for-sale line
            // is allowed.
            Add(new BusinessRule(
                    new BusinessRuleHandler(PayRefundEventValidation.ValidationOnePayRefundForSaleEventLine),
                    Severity.Error,
                    PROPETY_LINES,
                    "Only one pay refund for sale event line allowed",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPETY_ADDRESS,
                    "Maximum length for address is 255",
                    RuleType.Default));

            // Same message text as the pay-bill currency rule, but backed by
            // PayRefundEventValidation's own handler.
            Add(new BusinessRule(
                new BusinessRuleHandler(PayRefundEventValidation.ForeignBankAccountIsInvalid),
                Severity.Error,
                PROPERTY_ACCOUNTID,
                "Foreign bank account should have the same currency with the bills",
                RuleType.Default
            ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision),
                    Severity.Error,
                    PROPETY_AMOUNT,
                    "Amount precision incorrect.",
                    RuleType.Default));

        }
    }
}
