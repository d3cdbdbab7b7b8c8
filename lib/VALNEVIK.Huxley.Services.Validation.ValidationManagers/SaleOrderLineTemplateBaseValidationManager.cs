/*
 * Validates the shared template base of sale order lines by passing the company file to the base
 * manager and adding one collection's rules for it to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderLineTemplateBaseRuleCollection on ISaleOrderLineTemplateBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderLineTemplateBase))]
    public class SaleOrderLineTemplateBaseValidationManager : ValidationManager<ISaleOrderLineTemplateBase>
    {
        public SaleOrderLineTemplateBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the collection's Rules are handed on; the collection itself is not stored.
            AddBusinessRules(new SaleOrderLineTemplateBaseRuleCollection().Rules);
        }
    }
}
