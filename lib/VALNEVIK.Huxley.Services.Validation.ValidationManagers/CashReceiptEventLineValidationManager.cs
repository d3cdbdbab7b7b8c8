/*
 * Sets up a ValidationManager for ICashReceiptEventLineBase by passing the company file to the
 * base class and then adding the Rules of a fresh rule collection; the attribute ties it to that
 * interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventLineRuleCollection on ICashReceiptEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventLineBase))]
    public class CashReceiptEventLineValidationManager : ValidationManager<ICashReceiptEventLineBase>
    {
        /// <summary>
        /// The company file goes to the base constructor, which runs first.
        /// </summary>
        public CashReceiptEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // One new collection per manager, its Rules added in a single call.
            AddBusinessRules(new CashReceiptEventLineRuleCollection().Rules);
        }
    }
}
