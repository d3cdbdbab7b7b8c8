/*
 * Validates sale quote header line templates. The company file goes to the generic base manager,
 * and then the rules of one template collection are added for it to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteHeaderLineTemplateRuleCollection on ISaleQuoteHeaderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteHeaderLineTemplate))]
    public class SaleQuoteHeaderLineTemplateValidationManager : ValidationManager<ISaleQuoteHeaderLineTemplate>
    {
        public SaleQuoteHeaderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Added only after base(companyFile) has run, so the base is initialised first.
            AddBusinessRules(new SaleQuoteHeaderLineTemplateRuleCollection().Rules);
        }
    }
}
