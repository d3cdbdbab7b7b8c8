/*
 * Sets up validation of sale order line templates. The company file goes to the base manager, and
 * the template rule collection supplies the rules it runs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderLineTemplateRuleCollection on ISaleOrderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderLineTemplate))]
    public class SaleOrderLineTemplateValidationManager : ValidationManager<ISaleOrderLineTemplate>
    {
        public SaleOrderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is made for each manager instance, and only its Rules list is
            // passed on.
            AddBusinessRules(new SaleOrderLineTemplateRuleCollection().Rules);
        }
    }
}
