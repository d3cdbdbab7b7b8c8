/*
 * Builds a ValidationManager typed to ICashReceiptEventBankDepositFromReceivePaymentLine: the
 * constructor hands the company file to the base class and then adds the Rules of a new rule
 * collection, and the attribute marks which interface this manager is registered for.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromReceivePaymentLineRuleCollection on ICashReceiptEventBankDepositFromReceivePaymentLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromReceivePaymentLine))]
    public class CashReceiptEventBankDepositFromReceivePaymentLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromReceivePaymentLine>
    {
        /// <summary>
        /// The base constructor receives the company file and runs before the rule loading below.
        /// </summary>
        public CashReceiptEventBankDepositFromReceivePaymentLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Every instance builds its own collection and takes its Rules in a single call.
            AddBusinessRules(new CashReceiptEventBankDepositFromReceivePaymentLineRuleCollection().Rules);
        }
    }
}
