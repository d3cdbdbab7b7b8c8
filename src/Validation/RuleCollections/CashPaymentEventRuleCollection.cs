/*
 * Registers the validation rules for cash payment events. The checks come from four classes:
 * CashPaymentEventValidation for payment-specific rules, CashEventValidation for rules shared with
 * cash receipts, BaseTransferEventValidation for the duplicate-number warning, and
 * CommonBusinessRules for the three text fields. Each rule is tied to one of the property names
 * below, several properties carry more than one rule, and all use the ACCOUNT_RIGHT rule type.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashPaymentEventRuleCollection : RuleCollection<ICashPaymentEvent>
    {
        /// <summary>
        /// EventId, CardId, AccountId, Lines and DateOccurred carry event-level rules. Text01 to
        /// Text03 carry field-format rules.
        /// </summary>
        private const string PROPERTY_EVENTID = "EventId";
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_TEXT01 = "Text01";
        private const string PROPERTY_TEXT02 = "Text02";
        private const string PROPERTY_TEXT03 = "Text03";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_DATE_OCCURRED = "DateOccurred";

        /// <summary>
        /// CardId gets four rules: card validity, the sales and purchases warnings, and tax
        /// reportability. AccountId also gets four: not null, valid for the card, cash account, and
        /// the electronic payments link. One bad card or account can therefore surface several
        /// messages at once.
        /// </summary>
        public CashPaymentEventRuleCollection()
        {
            Add(new BusinessRule(CashPaymentEventValidation.ValidationCardValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CARDID, "Card Id Valid rule", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventValidation.ValidationAccountIsNotNull, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account must not be null", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventValidation.ValidationAccountValidForCard, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account is valid for Card rule", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // The duplicate-number check comes from the transfer-event validation class. It is
            // reported against EventId as a Warning, so a duplicate does not carry Error severity.
            Add(new BusinessRule(BaseTransferEventValidation.ValidationDuplicateChequeNumber, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_EVENTID, "Duplicate journal number warning", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // These three rules use the same CashEventValidation checks, severities and messages
            // that CashReceiptEventRuleCollection registers. A change to one of those check
            // methods affects both collections.
            Add(new BusinessRule(CashEventValidation.ValidationCustomerHasSales, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "Customer has sales", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashEventValidation.ValidationSupplierHasPurchases, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "Supplier has purchases", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashEventValidation.ValidationAccountIsCashAccount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account must be a cash account", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventValidation.ValidationElectronicPaymentPayFromAccount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account cannot be linked Electronic Payments account if payment is Electronic Payment", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Lines has a single rule here: per its message, an event's lines must be all
            // electronic payment lines or none, and a mix is an Error.
            Add(new BusinessRule(CashPaymentEventValidation.ValidationElectronicCashPaymentEventLines, Huxley.API.Core.Validation.Severity.Error, PROPERTY_LINES, "Event must contain all or no electronic payment lines", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // This date rule is a Warning, unlike the Error rules around it.
            Add(new BusinessRule(CashPaymentEventValidation.ValidationDateOccurredIs13PeriodChanged, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_DATE_OCCURRED, "The DateOccured has been changed for an flagged as being DateOccurredIs13Period", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventValidation.ValidationTaxReportableValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CARDID, "Must be a supplier to be Tax Reportable", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            // Each text field gets a length check and a character check. The limits of 18, 12 and
            // 12 appear only in the messages, and no pattern is passed to RegularExpressionMatch,
            // so neither is set in this constructor.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT01, "Text01 maximum length is 18", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT02, "Text02 maximum length is 12", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT03, "Text03 maximum length is 12", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT01, "Text01 contains invalid characters", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT02, "Text02 contains invalid characters", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT03, "Text03 contains invalid characters", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Text01 alone has a third rule, the payment-specific ATO EFT code check, registered
            // after its generic checks.
            Add(new BusinessRule(CashPaymentEventValidation.ValidationAtoEFTCode, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TEXT01, "Text01 contains invlalid EFT Code for ATO", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

        }
    }
}
