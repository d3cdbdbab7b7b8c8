/*
 * Validates time billing line templates on sale orders by handing the company file to the base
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
    /// Runs the rules of SaleOrderTimeBillingLineTemplateRuleCollection on ISaleOrderTimeBillingLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderTimeBillingLineTemplate))]
    public class SaleOrderTimeBillingLineTemplateValidationManager : ValidationManager<ISaleOrderTimeBillingLineTemplate>
    {
        public SaleOrderTimeBillingLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Called only after base(companyFile) has run, so the base is set up first.
            AddBusinessRules(new SaleOrderTimeBillingLineTemplateRuleCollection().Rules);
        }
    }
}
