/*
 * Validates ICashReceiptEventBankDepositFromGeneralAccountingLine with the rules of
 * CashReceiptEventBankDepositFromGeneralAccountingLineRuleCollection. The constructor hands the
 * company file to the base ValidationManager, and then adds those rules, so no rules from the
 * other bank deposit line collections apply here.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromGeneralAccountingLineRuleCollection on ICashReceiptEventBankDepositFromGeneralAccountingLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromGeneralAccountingLine))]
    public class CashReceiptEventBankDepositFromGeneralAccountingLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromGeneralAccountingLine>
    {
        public CashReceiptEventBankDepositFromGeneralAccountingLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager instance builds its own collection and adds its Rules once.
            AddBusinessRules(new CashReceiptEventBankDepositFromGeneralAccountingLineRuleCollection().Rules);
        }
    }
}
