/*
 * Validates ICashReceiptEventBankDepositFromCashReceiptLine with
 * CashReceiptEventBankDepositFromCashReceiptLineRuleCollection. The base ValidationManager is
 * given the company file, and then the constructor adds the rules, which stay fixed for the
 * manager's life.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromCashReceiptLineRuleCollection on ICashReceiptEventBankDepositFromCashReceiptLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromCashReceiptLine))]
    public class CashReceiptEventBankDepositFromCashReceiptLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromCashReceiptLine>
    {
        public CashReceiptEventBankDepositFromCashReceiptLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection instance is created here and not held after its Rules are added.
            AddBusinessRules(new CashReceiptEventBankDepositFromCashReceiptLineRuleCollection().Rules);
        }
    }
}
