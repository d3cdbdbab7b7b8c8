/*
 * The attribute ties this manager to IPurchaseQuoteItemLine. It supplies one rule set to the
 * ValidationManager base.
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
    /// Runs the rules of PurchaseQuoteItemLineRuleCollection on IPurchaseQuoteItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteItemLine))]
    public class PurchaseQuoteItemLineValidationManager : ValidationManager<IPurchaseQuoteItemLine>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs first.
        /// </summary>
        public PurchaseQuoteItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built per construction. Only its Rules are handed over, and the
            // collection is then dropped.
            AddBusinessRules(new PurchaseQuoteItemLineRuleCollection().Rules);
        }
    }
}
