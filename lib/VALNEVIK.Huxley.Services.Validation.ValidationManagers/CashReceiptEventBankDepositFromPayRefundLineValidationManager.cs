/*
 * Prepares a ValidationManager for ICashReceiptEventBankDepositFromPayRefundLine: construction
 * hands the company file to the base and then adds the Rules of a fresh rule collection, while the
 * attribute records the interface the manager belongs to.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromPayRefundLineRuleCollection on ICashReceiptEventBankDepositFromPayRefundLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromPayRefundLine))]
    public class CashReceiptEventBankDepositFromPayRefundLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromPayRefundLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which C# runs before the body below.
        /// </summary>
        public CashReceiptEventBankDepositFromPayRefundLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is made for every manager, so no two managers share one collection
            // instance.
            AddBusinessRules(new CashReceiptEventBankDepositFromPayRefundLineRuleCollection().Rules);
        }
    }
}
