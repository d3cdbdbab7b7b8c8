/*
 * The attribute keys this manager to IPurchaseQuoteSubTotalLine. It adds one rule set to the
 * ValidationManager base, which keeps all state.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteSubTotalLineRuleCollection on IPurchaseQuoteSubTotalLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteSubTotalLine))]
    public class PurchaseQuoteSubTotalLineValidationManager : ValidationManager<IPurchaseQuoteSubTotalLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which runs first.
        /// </summary>
        public PurchaseQuoteSubTotalLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is made per construction. Only its Rules are passed on, and no
            // reference to it is kept.
            AddBusinessRules(new PurchaseQuoteSubTotalLineRuleCollection().Rules);
        }
    }
}
