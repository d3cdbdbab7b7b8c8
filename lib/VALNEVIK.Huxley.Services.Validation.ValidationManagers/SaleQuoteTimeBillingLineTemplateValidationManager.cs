/*
 * Loads the rules of SaleQuoteTimeBillingLineTemplateRuleCollection into a ValidationManager for
 * ISaleQuoteTimeBillingLineTemplate when constructed. The attribute and the generic argument name
 * the same interface and must stay in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteTimeBillingLineTemplateRuleCollection on ISaleQuoteTimeBillingLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteTimeBillingLineTemplate))]
    public class SaleQuoteTimeBillingLineTemplateValidationManager : ValidationManager<ISaleQuoteTimeBillingLineTemplate>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it runs before the body.
        /// </summary>
        public SaleQuoteTimeBillingLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds its own rule collection; just its Rules are handed to the base
            // and the collection is not stored.
            AddBusinessRules(new SaleQuoteTimeBillingLineTemplateRuleCollection().Rules);
        }
    }
}
