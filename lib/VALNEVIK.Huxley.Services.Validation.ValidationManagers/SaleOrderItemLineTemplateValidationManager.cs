/*
 * Sets up validation of sale order item line templates. The base manager receives the company
 * file, then the rules from one template collection, and performs the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderItemLineTemplateRuleCollection on ISaleOrderItemLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderItemLineTemplate))]
    public class SaleOrderItemLineTemplateValidationManager : ValidationManager<ISaleOrderItemLineTemplate>
    {
        public SaleOrderItemLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection object is built and dropped here; only its rules are passed on.
            AddBusinessRules(new SaleOrderItemLineTemplateRuleCollection().Rules);
        }
    }
}
