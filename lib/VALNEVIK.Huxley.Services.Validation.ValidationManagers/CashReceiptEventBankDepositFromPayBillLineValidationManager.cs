/*
 * Sets up a ValidationManager for ICashReceiptEventBankDepositFromPayBillLine by passing the
 * company file to the base class and then adding the Rules of a newly created rule collection,
 * with the attribute tying the manager to that interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromPayBillLineRuleCollection on ICashReceiptEventBankDepositFromPayBillLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromPayBillLine))]
    public class CashReceiptEventBankDepositFromPayBillLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromPayBillLine>
    {
        /// <summary>
        /// The base constructor runs first and receives the company file.
        /// </summary>
        public CashReceiptEventBankDepositFromPayBillLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once, during construction; nothing else in this class changes them.
            AddBusinessRules(new CashReceiptEventBankDepositFromPayBillLineRuleCollection().Rules);
        }
    }
}
