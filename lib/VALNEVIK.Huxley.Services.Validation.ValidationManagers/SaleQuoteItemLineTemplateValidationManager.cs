/*
 * Sets up validation of sale quote item line templates by passing the company file to the base
 * manager and adding one template collection's rules, which the base class applies.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteItemLineTemplateRuleCollection on ISaleQuoteItemLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteItemLineTemplate))]
    public class SaleQuoteItemLineTemplateValidationManager : ValidationManager<ISaleQuoteItemLineTemplate>
    {
        public SaleQuoteItemLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built and then dropped; only its rules are passed on.
            AddBusinessRules(new SaleQuoteItemLineTemplateRuleCollection().Rules);
        }
    }
}
