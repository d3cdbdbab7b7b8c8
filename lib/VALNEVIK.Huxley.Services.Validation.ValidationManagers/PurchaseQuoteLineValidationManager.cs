/*
 * The attribute ties this manager to IPurchaseQuoteLine. It feeds a single rule set into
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
    /// Runs the rules of PurchaseQuoteLineRuleCollection on IPurchaseQuoteLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteLine))]
    public class PurchaseQuoteLineValidationManager : ValidationManager<IPurchaseQuoteLine>
    {
        /// <summary>
        /// The base constructor takes the company file and completes before this body.
        /// </summary>
        public PurchaseQuoteLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the Rules of a newly built collection reach the base. The collection itself is
            // not stored.
            AddBusinessRules(new PurchaseQuoteLineRuleCollection().Rules);
        }
    }
}
