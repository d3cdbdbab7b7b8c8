/*
 * Sets up validation for sale order financial line templates. It hands the company file to the
 * base manager and adds one rule collection's rules, which the base class then applies.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderFinancialLineTemplateRuleCollection on ISaleOrderFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderFinancialLineTemplate))]
    public class SaleOrderFinancialLineTemplateValidationManager : ValidationManager<ISaleOrderFinancialLineTemplate>
    {
        public SaleOrderFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after base(companyFile), so the base is initialised before any rule is added.
            AddBusinessRules(new SaleOrderFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
