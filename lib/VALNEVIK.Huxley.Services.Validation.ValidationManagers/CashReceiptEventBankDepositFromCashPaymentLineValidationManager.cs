/*
 * Validates ICashReceiptEventBankDepositFromCashPaymentLine with
 * CashReceiptEventBankDepositFromCashPaymentLineRuleCollection. Construction passes the company
 * file to the base first, and then loads the rules, so a manager has its rules from the moment it
 * exists.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromCashPaymentLineRuleCollection on ICashReceiptEventBankDepositFromCashPaymentLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromCashPaymentLine))]
    public class CashReceiptEventBankDepositFromCashPaymentLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromCashPaymentLine>
    {
        public CashReceiptEventBankDepositFromCashPaymentLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is built for each manager; only its Rules are kept.
            AddBusinessRules(new CashReceiptEventBankDepositFromCashPaymentLineRuleCollection().Rules);
        }
    }
}
