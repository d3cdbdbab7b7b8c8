/*
 * Prepares a ValidationManager for ICashReceiptEventBankDepositFromSaleLine, which on construction
 * gives the company file to the base class and then adds the Rules of a new rule collection; the
 * attribute names the interface served.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromSaleLineRuleCollection on ICashReceiptEventBankDepositFromSaleLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromSaleLine))]
    public class CashReceiptEventBankDepositFromSaleLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromSaleLine>
    {
        /// <summary>
        /// The base constructor takes the company file and runs ahead of this body.
        /// </summary>
        public CashReceiptEventBankDepositFromSaleLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per instance; its Rules are added in one call and never changed
            // here.
            AddBusinessRules(new CashReceiptEventBankDepositFromSaleLineRuleCollection().Rules);
        }
    }
}
