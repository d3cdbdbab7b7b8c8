/*
 * The attribute ties this manager to IPurchaseOrderLineTemplateBase. It has no fields of its own
 * and relies on ValidationManager for everything except the choice of rules.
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
    /// Runs the rules of PurchaseOrderLineTemplateBaseRuleCollection on IPurchaseOrderLineTemplateBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderLineTemplateBase))]
    public class PurchaseOrderLineTemplateBaseValidationManager : ValidationManager<IPurchaseOrderLineTemplateBase>
    {
        /// <summary>
        /// The company file goes directly to the base constructor, ahead of any rule registration.
        /// </summary>
        public PurchaseOrderLineTemplateBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is constructed per manager instance. Only its Rules are passed
            // to AddBusinessRules, and the collection is then discarded.
            AddBusinessRules(new PurchaseOrderLineTemplateBaseRuleCollection().Rules);
        }
    }
}
