/*
 * Sets up a ValidationManager for ICashReceiptEventBankDepositFromReceiveRefundLine; construction
 * passes the company file to the base class and then adds the Rules of a freshly created rule
 * collection, and the attribute links the manager to that interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventBankDepositFromReceiveRefundLineRuleCollection on ICashReceiptEventBankDepositFromReceiveRefundLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventBankDepositFromReceiveRefundLine))]
    public class CashReceiptEventBankDepositFromReceiveRefundLineValidationManager : ValidationManager<ICashReceiptEventBankDepositFromReceiveRefundLine>
    {
        /// <summary>
        /// C# completes the base constructor, which receives the company file, before the body adds
        /// rules.
        /// </summary>
        public CashReceiptEventBankDepositFromReceiveRefundLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are loaded once per manager, from a collection created only for it.
            AddBusinessRules(new CashReceiptEventBankDepositFromReceiveRefundLineRuleCollection().Rules);
        }
    }
}
