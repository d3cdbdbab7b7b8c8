/*
 * The attribute registers this manager against IPurchaseQuoteTemplate. It supplies one rule set to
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
    /// Runs the rules of PurchaseQuoteTemplateRuleCollection on IPurchaseQuoteTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteTemplate))]
    public class PurchaseQuoteTemplateValidationManager : ValidationManager<IPurchaseQuoteTemplate>
    {
        /// <summary>
        /// The base receives the company file before this body adds rules.
        /// </summary>
        public PurchaseQuoteTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built per instance. Its Rules reach the base, and the collection
            // itself is discarded.
            AddBusinessRules(new PurchaseQuoteTemplateRuleCollection().Rules);
        }
    }
}
