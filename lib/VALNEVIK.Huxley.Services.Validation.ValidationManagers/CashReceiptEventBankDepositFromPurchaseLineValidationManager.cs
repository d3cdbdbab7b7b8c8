/*
 * Creates a ValidationManager bound to ICashReceiptEventBankDepositFromPurchaseLine, whose
 * constructor passes the company file to the base class and then adds the Rules of a newly built
 * rule collection; the attribute names the interface it is registered under.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromPurchaseLineRuleCollection on ICashReceiptEventBankDepositFromPurchaseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromPurchaseLine))]
    public class CashReceiptEventBankDepositFromPurchaseLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromPurchaseLine>
    {
        /// <summary>
        /// By language rule the base constructor, given the company file, finishes before this body
        /// runs.
        /// </summary>
        public CashReceiptEventBankDepositFromPurchaseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // All rules are added here in one call, during construction only.
            AddBusinessRules(new CashReceiptEventBankDepositFromPurchaseLineRuleCollection().Rules);
        }
    }
}
