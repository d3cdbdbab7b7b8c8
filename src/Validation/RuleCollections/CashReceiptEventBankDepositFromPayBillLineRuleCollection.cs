/*
 * Registers one rule for bank deposit lines taken from pay bill events. It checks that the line
 * exists, reporting failure against PayBillEventId as an error coded LineNotFound.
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
    public class CashReceiptEventBankDepositFromPayBillLineRuleCollection : RuleCollection<ICashReceiptEventBankDepositFromPayBillLine>
    {
        /// <summary>
        /// Built from a lambda selecting PayBillEventId. As an instance field initializer, it is
        /// set before the constructor body uses it.
        /// </summary>
        private string PROPERTY_PARENTBUSINESSEVENT_ID = ObjectDescriber.GetName<ICashReceiptEventBankDepositFromPayBillLine, int>(r => r.PayBillEventId);

        public CashReceiptEventBankDepositFromPayBillLineRuleCollection()
        {
            Add(new BusinessRule(CashReceiptEventLineValidation.ValidationCashReceiptEventBankDepositFromPayBillLineExist, Severity.Error,
                PROPERTY_PARENTBUSINESSEVENT_ID, "The line is not existed.", RuleType.Error, ValidationCodes.LineNotFound));
        }
    }
}
