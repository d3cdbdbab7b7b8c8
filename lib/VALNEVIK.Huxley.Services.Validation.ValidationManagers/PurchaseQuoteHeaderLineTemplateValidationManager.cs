/*
 * The attribute pairs this manager with IPurchaseQuoteHeaderLineTemplate. It holds no state and
 * relies on ValidationManager for everything but its rules.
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
    /// Runs the rules of PurchaseQuoteHeaderLineTemplateRuleCollection on IPurchaseQuoteHeaderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteHeaderLineTemplate))]
    public class PurchaseQuoteHeaderLineTemplateValidationManager : ValidationManager<IPurchaseQuoteHeaderLineTemplate>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor before any rules are added.
        /// </summary>
        public PurchaseQuoteHeaderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction builds a new collection and hands only its Rules to the base. The
            // collection is then released.
            AddBusinessRules(new PurchaseQuoteHeaderLineTemplateRuleCollection().Rules);
        }
    }
}
