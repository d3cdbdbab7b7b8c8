/*
 * Registers one rule for bank deposit lines taken from cash receipt events.
 * ValidationCashReceiptEventBankDepositFromCashReceiptLineExist is reported against
 * CashReceiptEventId as an error with the LineNotFound code.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventBankDepositFromCashReceiptLineRuleCollection : RuleCollection<ICashReceiptEventBankDepositFromCashReceiptLine>
    {   
        /// <summary>
        /// Built from a lambda over CashReceiptEventId. Because it is an instance field
        /// initializer, it already holds its value when the constructor below passes it to the
        /// rule.
        /// </summary>
        private string PROPERTY_PARENTBUSINESSEVENT_ID = ObjectDescriber.GetName<ICashReceiptEventBankDepositFromCashReceiptLine, int>(r => r.CashReceiptEventId);
        public CashReceiptEventBankDepositFromCashReceiptLineRuleCollection()
        {
            Add(new BusinessRule(CashReceiptEventLineValidation.ValidationCashReceiptEventBankDepositFromCashReceiptLineExist, Severity.Error, PROPERTY_PARENTBUSINESSEVENT_ID, "The line is not existed.", VALNEVIK.Huxley.API.Core.Validation.RuleType.Error, ValidationCodes.LineNotFound));
        }
    }
}
