/*
 * Validates ICashReceiptEventBankDepositFromBuildItemLine with the rules of its matching
 * collection, which are loaded in the constructor after the base ValidationManager takes the
 * company file. The bank deposit lines from cash payments, cash receipts and general accounting
 * each have a manager of the same shape.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromBuildItemLineRuleCollection on ICashReceiptEventBankDepositFromBuildItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromBuildItemLine))]
    public class CashReceiptEventBankDepositFromBuildItemLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromBuildItemLine>
    {
        public CashReceiptEventBankDepositFromBuildItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only this collection's rules are added, once per manager instance.
            AddBusinessRules(new CashReceiptEventBankDepositFromBuildItemLineRuleCollection().Rules);
        }
    }
}
