/*
 * Registers the rules for cash receipt events. The first three are the CashEventValidation checks
 * shared with the cash payment collection, with the same severities and messages. The last two
 * come from CashReceiptEventValidation and cover the event lines and the date.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventRuleCollection : RuleCollection<ICashReceiptEvent>
    {
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_ACCOUNTID = "AccountId";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_DATE_OCCURRED = "DateOccurred";

        public CashReceiptEventRuleCollection()
        {
            Add(new BusinessRule(CashEventValidation.ValidationCustomerHasSales, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "Customer has sales", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashEventValidation.ValidationSupplierHasPurchases, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_CARDID, "Supplier has purchases", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CashEventValidation.ValidationAccountIsCashAccount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account must be a cash account", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Lines carries one Error rule, which by its message allows at most one LCT deposit
            // line per transaction.
            Add(new BusinessRule(CashReceiptEventValidation.ValidationOnlyOneLCTEventLines, Huxley.API.Core.Validation.Severity.Error, PROPERTY_LINES, "Only one LCT deposit per transaction allowed", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // As in the payment collection, this date-change rule is only a Warning, but its check
            // comes from the receipt validation class.
            Add(new BusinessRule(CashReceiptEventValidation.ValidationDateOccurredIs13PeriodChanged, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_DATE_OCCURRED, "The DateOccured has been changed for an flagged as being DateOccurredIs13Period", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

        }
    }
}
