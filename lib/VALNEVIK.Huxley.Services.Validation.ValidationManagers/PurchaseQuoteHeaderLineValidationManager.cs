/*
 * The attribute keys this manager to IPurchaseQuoteHeaderLine. It adds a single rule set to
 * ValidationManager.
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
    /// Runs the rules of PurchaseQuoteHeaderLineRuleCollection on IPurchaseQuoteHeaderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteHeaderLine))]
    public class PurchaseQuoteHeaderLineValidationManager : ValidationManager<IPurchaseQuoteHeaderLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which finishes before the body runs.
        /// </summary>
        public PurchaseQuoteHeaderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is made per instance. Its Rules reach the base, and the
            // collection itself is not kept.
            AddBusinessRules(new PurchaseQuoteHeaderLineRuleCollection().Rules);
        }
    }
}
