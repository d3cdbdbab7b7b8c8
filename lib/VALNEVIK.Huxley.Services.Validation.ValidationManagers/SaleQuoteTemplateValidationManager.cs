/*
 * Loads the rules of SaleQuoteTemplateRuleCollection into a ValidationManager for
 * ISaleQuoteTemplate on construction. The attribute's interface type matches the generic argument,
 * so change both together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteTemplateRuleCollection on ISaleQuoteTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteTemplate))]
    public class SaleQuoteTemplateValidationManager : ValidationManager<ISaleQuoteTemplate>
    {
        /// <summary>
        /// The company file is handed unchanged to the base constructor.
        /// </summary>
        public SaleQuoteTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a collection created fresh for this instance and are added after
            // base setup.
            AddBusinessRules(new SaleQuoteTemplateRuleCollection().Rules);
        }
    }
}
