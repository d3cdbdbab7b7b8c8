/*
 * The attribute ties this manager to IPurchaseQuoteFreightLine. It feeds one rule set into the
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
    /// Runs the rules of PurchaseQuoteFreightLineRuleCollection on IPurchaseQuoteFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteFreightLine))]
    public class PurchaseQuoteFreightLineValidationManager : ValidationManager<IPurchaseQuoteFreightLine>
    {
        /// <summary>
        /// The base receives the company file first, since base constructors run before this body.
        /// </summary>
        public PurchaseQuoteFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created per instance. Only its Rules property is passed on, and
            // the collection object is not retained.
            AddBusinessRules(new PurchaseQuoteFreightLineRuleCollection().Rules);
        }
    }
}
