/*
 * Registers the rules for cash receipt templates, following the cash payment template collection
 * but without a card validity rule. All four checks come from CashReceiptEventTemplateValidation:
 * two Error rules on AccountId and two Warnings on CardId.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventTemplateRuleCollection : RuleCollection<ICashReceiptEventTemplate>
    {
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_CARDID = "CardId";

        public CashReceiptEventTemplateRuleCollection()
        {
            Add(new BusinessRule(CashReceiptEventTemplateValidation.ValidationAccountExists, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account does not exist", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashReceiptEventTemplateValidation.ValidationAccountIsCashAccount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account must be a cash account", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // These messages name the screens to use instead of Receive Money when the card
            // already has recorded sales or purchases. Being Warnings, they report without Error
            // severity.
            Add(new BusinessRule(CashReceiptEventTemplateValidation.ValidationCustomerHasSales, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "If the deposit you are entering is a payment for a recorded sale, you should be using Receive Payments, instead of Receive Money", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashReceiptEventTemplateValidation.ValidationSupplierHasPurchases, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "If the deposit you are entering is a refund for a recorded purchase, you should be using Settle Debits instead of Receive Money", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
        }
    }
}
