/*
 * Lists the rules for a receive refund event: a single refund line, a supplier card, an existing
 * payment method, correct amount precision, a foreign bank account matching the bills' currency,
 * and a currency id equal to the debit event's. All six are errors and none passes a RuleType.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceiveRefundEventRuleCollection : RuleCollection<IReceiveRefundEvent>
    {
        /// <summary>
        /// The AccountId name is held as PROPERTY_ACCOUNT; the foreign bank account rule reports
        /// against it.
        /// </summary>
        private const string PROPERTY_ACCOUNT = "AccountId";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_EVENTID = "EventId";
        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_PAYMENTBANKINGDETAILS = "PaymentBankingDetails";
        private const string PROPERTY_FOREIGNCURRENCYID = "ForeignCurrencyId";

        public ReceiveRefundEventRuleCollection()
        {
            Add(new BusinessRule(ReceiveRefundEventValidation.ValidationSingleReceiveRefundEventLine, Severity.Error, PROPERTY_LINES, "Only one receive refund for purchase event line allowed"));
            Add(new BusinessRule(ReceiveRefundEventValidation.ForeignBankAccountIsInvalid, Severity.Error, PROPERTY_ACCOUNT, "Foreign bank account should have the same currency with the bills"));
            Add(new BusinessRule(ReceiveRefundEventValidation.CardIsSupplier, Severity.Error, PROPERTY_CARDID, "CardId must be a Supplier"));
            // The payment method rule reports against PaymentBankingDetails as a whole, not a
            // nested field name.
            Add(new BusinessRule(ReceiveRefundEventValidation.PaymentMethodIdExists, Severity.Error, PROPERTY_PAYMENTBANKINGDETAILS, "PaymentMethodId must exist"));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
            // The currency comparison is reported against ForeignCurrencyId, though its message
            // also involves the debit event.
            Add(new BusinessRule(ReceiveRefundEventValidation.ValidateDebitCurrencyId, Severity.Error, PROPERTY_FOREIGNCURRENCYID, "The Event and the Debit event currency ids must be equal"));
        }
    }
}
