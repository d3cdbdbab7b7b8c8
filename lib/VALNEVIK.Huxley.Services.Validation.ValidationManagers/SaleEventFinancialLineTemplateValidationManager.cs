/*
 * Gives sale event financial line templates their validator. The company file goes to the base
 * manager first, then the template rule collection's rules are added, and validation runs in the
 * base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventFinancialLineTemplateRuleCollection on ISaleEventFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventFinancialLineTemplate))]
    public class SaleEventFinancialLineTemplateValidationManager : ValidationManager<ISaleEventFinancialLineTemplate>
    {
        public SaleEventFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection object is not kept; only the rules it exposes are added.
            AddBusinessRules(new SaleEventFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
