/*
 * Sets up validation of sale order templates. The base manager receives the company file, then the
 * rules of the template collection, and performs the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderTemplateRuleCollection on ISaleOrderTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderTemplate))]
    public class SaleOrderTemplateValidationManager : ValidationManager<ISaleOrderTemplate>
    {
        public SaleOrderTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is built for each instance, and only its Rules list is passed on.
            AddBusinessRules(new SaleOrderTemplateRuleCollection().Rules);
        }
    }
}
