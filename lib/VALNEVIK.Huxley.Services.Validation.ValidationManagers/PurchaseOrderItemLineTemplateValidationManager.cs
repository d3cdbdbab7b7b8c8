/*
 * A validation manager tied by its attribute to IPurchaseOrderItemLineTemplate. It holds no state
 * beyond what ValidationManager keeps.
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
    /// Runs the rules of PurchaseOrderItemLineTemplateRuleCollection on IPurchaseOrderItemLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderItemLineTemplate))]
    public class PurchaseOrderItemLineTemplateValidationManager : ValidationManager<IPurchaseOrderItemLineTemplate>
    {
        /// <summary>
        /// The company file goes to the base constructor, which runs before the rules below are
        /// added.
        /// </summary>
        public PurchaseOrderItemLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own rule collection and passes on only its Rules. The
            // collection object itself is not stored.
            AddBusinessRules(new PurchaseOrderItemLineTemplateRuleCollection().Rules);
        }
    }
}
