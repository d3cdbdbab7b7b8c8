/*
 * The attribute registers this manager for IPurchaseQuoteLineTemplate. It adds one rule set to
 * ValidationManager and holds no fields.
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
    /// Runs the rules of PurchaseQuoteLineTemplateRuleCollection on IPurchaseQuoteLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteLineTemplate))]
    public class PurchaseQuoteLineTemplateValidationManager : ValidationManager<IPurchaseQuoteLineTemplate>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor, which runs before the rules are
        /// added.
        /// </summary>
        public PurchaseQuoteLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created for each manager instance. Its Rules are handed on, and
            // the collection object is not kept.
            AddBusinessRules(new PurchaseQuoteLineTemplateRuleCollection().Rules);
        }
    }
}
