/*
 * Builds a ValidationManager typed to ICashReceiptEventBankDepositFromInventoryAdjustmentLine: the
 * constructor hands the company file to the base class and then loads the rules of a new rule
 * collection, and the attribute names the interface this manager is registered for.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromInventoryAdjustmentLineRuleCollection on ICashReceiptEventBankDepositFromInventoryAdjustmentLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromInventoryAdjustmentLine))]
    public class CashReceiptEventBankDepositFromInventoryAdjustmentLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromInventoryAdjustmentLine>
    {
        /// <summary>
        /// C# runs the base constructor before this body, so the company file reaches the base
        /// before any rule is added.
        /// </summary>
        public CashReceiptEventBankDepositFromInventoryAdjustmentLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager instance creates its own rule collection and keeps only its Rules.
            AddBusinessRules(new CashReceiptEventBankDepositFromInventoryAdjustmentLineRuleCollection().Rules);
        }
    }
}
