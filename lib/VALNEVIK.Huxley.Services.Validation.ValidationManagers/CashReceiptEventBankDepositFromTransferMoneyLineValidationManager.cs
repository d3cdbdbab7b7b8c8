/*
 * Builds a ValidationManager typed to ICashReceiptEventBankDepositFromTransferMoneyLine: the
 * constructor hands the company file to the base class and then adds the Rules of a newly created
 * rule collection, with the attribute recording the interface this manager is registered for.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromTransferMoneyLineRuleCollection on ICashReceiptEventBankDepositFromTransferMoneyLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromTransferMoneyLine))]
    public class CashReceiptEventBankDepositFromTransferMoneyLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromTransferMoneyLine>
    {
        /// <summary>
        /// C# runs the base constructor first, so the company file is passed on before any rule is
        /// added.
        /// </summary>
        public CashReceiptEventBankDepositFromTransferMoneyLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager makes its own collection and adds only its Rules.
            AddBusinessRules(new CashReceiptEventBankDepositFromTransferMoneyLineRuleCollection().Rules);
        }
    }
}
