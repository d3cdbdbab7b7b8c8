/*
 * The attribute pairs this manager with IPurchaseOrderLineTemplate. Apart from supplying one rule
 * set, all logic sits in ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseOrderLineTemplateRuleCollection on IPurchaseOrderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderLineTemplate))]
    public class PurchaseOrderLineTemplateValidationManager : ValidationManager<IPurchaseOrderLineTemplate>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor, which runs before the rules are
        /// added.
        /// </summary>
        public PurchaseOrderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built each time a manager is constructed. Only its Rules are
            // handed over, and the collection object is not kept.
            AddBusinessRules(new PurchaseOrderLineTemplateRuleCollection().Rules);
        }
    }
}
