/*
 * Loads the rules of SettlePurchaseReturnToPurchaseOrderLineRuleCollection into a
 * ValidationManager for ISettlePurchaseReturnToPurchaseOrderLine when constructed. The attribute
 * and the generic argument name the same interface and must stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettlePurchaseReturnToPurchaseOrderLineRuleCollection on ISettlePurchaseReturnToPurchaseOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettlePurchaseReturnToPurchaseOrderLine))]
    public class SettlePurchaseReturnToPurchaseOrderLineValidationManager : ValidationManager<ISettlePurchaseReturnToPurchaseOrderLine>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it runs before this body.
        /// </summary>
        public SettlePurchaseReturnToPurchaseOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built per instance; only its Rules are handed to the base and
            // the collection is not stored.
            AddBusinessRules(new SettlePurchaseReturnToPurchaseOrderLineRuleCollection().Rules);
        }
    }
}
