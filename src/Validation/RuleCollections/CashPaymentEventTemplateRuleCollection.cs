/*
 * Registers the rules for cash payment templates, using checks only from
 * CashPaymentEventTemplateValidation rather than the event-level classes. Two Error rules cover
 * the account and one Error rule covers the card. Two Warnings on CardId point the user to a
 * different entry screen when the card has recorded sales or purchases.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashPaymentEventTemplateRuleCollection : RuleCollection<ICashPaymentEventTemplate>
    {
        private const string PROPERTY_LINE_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_CARDID = "CardId";


        public CashPaymentEventTemplateRuleCollection()
        {
            Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationCardValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CARDID, "Card Id Valid rule", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Account existence and cash-account type are separate rules, so a missing account is
            // reported apart from an account of the wrong type.
            Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationAccountExists, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account does not exist", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationAccountIsCashAccount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account must be a cash account", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // These messages give longer guidance than the short labels the payment event
            // collection uses for its own sales and purchases warnings.
            Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationCustomerHasSales, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "If the cheque you are entering is a refund for a recorded sale, you should be using Settle Credits, instead of Spend Money", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationSupplierHasPurchases, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "If the cheque you are entering is a payment for a recorded purchase, you should be using Pay Bills instead of Spend Money", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
        }
    }
}
