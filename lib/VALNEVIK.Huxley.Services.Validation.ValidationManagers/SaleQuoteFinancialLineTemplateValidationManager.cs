/*
 * Validates sale quote financial line templates. Construction gives the base manager the company
 * file and then the rules of one template collection, which the base class runs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteFinancialLineTemplateRuleCollection on ISaleQuoteFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteFinancialLineTemplate))]
    public class SaleQuoteFinancialLineTemplateValidationManager : ValidationManager<ISaleQuoteFinancialLineTemplate>
    {
        public SaleQuoteFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created for every manager instance, and only its Rules are
            // passed on.
            AddBusinessRules(new SaleQuoteFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
