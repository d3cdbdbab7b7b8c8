/*
 * IPurchaseOrderFinancialLineTemplate is validated by the base ValidationManager with rules from
 * one collection added at construction. The interface in the attribute is also the generic
 * argument, and a change to one needs the same change to the other.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseOrderFinancialLineTemplateRuleCollection on IPurchaseOrderFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderFinancialLineTemplate))]
    public class PurchaseOrderFinancialLineTemplateValidationManager : ValidationManager<IPurchaseOrderFinancialLineTemplate>
    {
        /// <summary>
        /// The company file is handed unchanged to the base class, whose constructor runs first.
        /// </summary>
        public PurchaseOrderFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A freshly created collection supplies the rules; only its Rules property is used,
            // and the collection is not stored.
            AddBusinessRules(new PurchaseOrderFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
