/*
 * The attribute ties this manager to IPurchaseQuote. It loads a single rule set into
 * ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteRuleCollection on IPurchaseQuote.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuote))]
    public class PurchaseQuoteValidationManager : ValidationManager<IPurchaseQuote>
    {
        /// <summary>
        /// The company file is forwarded unchanged to the base constructor ahead of rule
        /// registration.
        /// </summary>
        public PurchaseQuoteValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh PurchaseQuoteRuleCollection is created per instance. Only its Rules are
            // handed over.
            AddBusinessRules(new PurchaseQuoteRuleCollection().Rules);
        }
    }
}
