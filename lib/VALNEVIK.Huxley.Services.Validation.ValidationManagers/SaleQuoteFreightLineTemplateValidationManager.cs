/*
 * Sets up validation of sale quote freight line templates by handing the company file to the base
 * manager and adding one template collection's rules for it to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteFreightLineTemplateRuleCollection on ISaleQuoteFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteFreightLineTemplate))]
    public class SaleQuoteFreightLineTemplateValidationManager : ValidationManager<ISaleQuoteFreightLineTemplate>
    {
        public SaleQuoteFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection object is not stored here; only its rules are passed on.
            AddBusinessRules(new SaleQuoteFreightLineTemplateRuleCollection().Rules);
        }
    }
}
