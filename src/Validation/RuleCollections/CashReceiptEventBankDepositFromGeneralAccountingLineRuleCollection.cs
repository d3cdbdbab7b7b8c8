/*
 * Registers one rule for bank deposit lines taken from general accounting events. It checks the
 * line exists and reports failure against GeneralAccountingEventId as an error coded LineNotFound.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventBankDepositFromGeneralAccountingLineRuleCollection : RuleCollection<ICashReceiptEventBankDepositFromGeneralAccountingLine>
    {
        /// <summary>
        /// Comes from a lambda selecting GeneralAccountingEventId rather than a literal. As a field
        /// initializer, it is assigned before the constructor body adds the rule.
        /// </summary>
        private string PROPERTY_PARENTBUSINESSEVENT_ID = ObjectDescriber.GetName<ICashReceiptEventBankDepositFromGeneralAccountingLine, int>(r => r.GeneralAccountingEventId);

        public CashReceiptEventBankDepositFromGeneralAccountingLineRuleCollection()
        {
            Add(new BusinessRule(CashReceiptEventLineValidation.ValidationCashReceiptEventBankDepositFromGeneralAccountingLineExist, Severity.Error,
                PROPERTY_PARENTBUSINESSEVENT_ID, "The line is not existed.", RuleType.Error, ValidationCodes.LineNotFound));
        }
    }
}
