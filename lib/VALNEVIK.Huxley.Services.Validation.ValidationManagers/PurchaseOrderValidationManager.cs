/*
 * The attribute ties this manager to IPurchaseOrder. It supplies one rule set to
 * ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseOrderRuleCollection on IPurchaseOrder.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrder))]
    public class PurchaseOrderValidationManager : ValidationManager<IPurchaseOrder>
    {
        /// <summary>
        /// The company file is forwarded unchanged to the base constructor, which runs first.
        /// </summary>
        public PurchaseOrderValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new PurchaseOrderRuleCollection is built per instance, and only its Rules reach
            // the base.
            AddBusinessRules(new PurchaseOrderRuleCollection().Rules);
        }
    }
}
