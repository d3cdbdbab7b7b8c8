/*
 * The attribute registers this manager against IPurchaseOrderLineBase. It adds nothing but a rule
 * set to the ValidationManager base.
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
    /// Runs the rules of PurchaseOrderLineBaseRuleCollection on IPurchaseOrderLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderLineBase))]
    public class PurchaseOrderLineBaseValidationManager : ValidationManager<IPurchaseOrderLineBase>
    {
        /// <summary>
        /// The company file is passed unchanged to the base, whose constructor completes before the
        /// body runs.
        /// </summary>
        public PurchaseOrderLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the Rules property of a newly built collection reaches the base. No field here
            // keeps the collection.
            AddBusinessRules(new PurchaseOrderLineBaseRuleCollection().Rules);
        }
    }
}
