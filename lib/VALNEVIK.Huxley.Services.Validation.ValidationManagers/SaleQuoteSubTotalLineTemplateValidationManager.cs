/*
 * Loads the rules of SaleQuoteSubTotalLineTemplateRuleCollection into a ValidationManager for
 * ISaleQuoteSubTotalLineTemplate on construction. The type in the attribute matches the generic
 * argument and both must change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteSubTotalLineTemplateRuleCollection on ISaleQuoteSubTotalLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteSubTotalLineTemplate))]
    public class SaleQuoteSubTotalLineTemplateValidationManager : ValidationManager<ISaleQuoteSubTotalLineTemplate>
    {
        /// <summary>
        /// The company file is passed straight to the base constructor, which completes before the
        /// rules are added.
        /// </summary>
        public SaleQuoteSubTotalLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own rule collection and keeps none of it but the Rules
            // handed to the base.
            AddBusinessRules(new SaleQuoteSubTotalLineTemplateRuleCollection().Rules);
        }
    }
}
