/*
 * Validates sale order subtotal line templates. Construction passes the company file to the base
 * manager and then adds the rules of one template collection for the base class to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderSubTotalLineTemplateRuleCollection on ISaleOrderSubTotalLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderSubTotalLineTemplate))]
    public class SaleOrderSubTotalLineTemplateValidationManager : ValidationManager<ISaleOrderSubTotalLineTemplate>
    {
        public SaleOrderSubTotalLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created here, and only its rules are handed on.
            AddBusinessRules(new SaleOrderSubTotalLineTemplateRuleCollection().Rules);
        }
    }
}
