/*
 * Loads the rules of SaleQuoteLineTemplateBaseRuleCollection into a ValidationManager for
 * ISaleQuoteLineTemplateBase when constructed. The attribute and the generic argument name the
 * same interface, so change both together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteLineTemplateBaseRuleCollection on ISaleQuoteLineTemplateBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteLineTemplateBase))]
    public class SaleQuoteLineTemplateBaseValidationManager : ValidationManager<ISaleQuoteLineTemplateBase>
    {
        /// <summary>
        /// The company file goes only to the base constructor, which runs before this body.
        /// </summary>
        public SaleQuoteLineTemplateBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each new manager builds its own rule collection and passes on just its Rules; the
            // collection object is not stored.
            AddBusinessRules(new SaleQuoteLineTemplateBaseRuleCollection().Rules);
        }
    }
}
