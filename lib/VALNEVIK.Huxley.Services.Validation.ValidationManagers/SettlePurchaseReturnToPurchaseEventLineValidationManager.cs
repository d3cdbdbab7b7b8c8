/*
 * Loads the rules of SettlePurchaseReturnToPurchaseEventLineRuleCollection into a
 * ValidationManager for ISettlePurchaseReturnToPurchaseEventLine on construction. The attribute's
 * type matches the generic argument, and both must change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettlePurchaseReturnToPurchaseEventLineRuleCollection on ISettlePurchaseReturnToPurchaseEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettlePurchaseReturnToPurchaseEventLine))]
    public class SettlePurchaseReturnToPurchaseEventLineValidationManager : ValidationManager<ISettlePurchaseReturnToPurchaseEventLine>
    {
        /// <summary>
        /// The company file is handed straight to the base constructor, which finishes before the
        /// rules are added.
        /// </summary>
        public SettlePurchaseReturnToPurchaseEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own rule collection and passes on just its Rules; the
            // collection is not kept.
            AddBusinessRules(new SettlePurchaseReturnToPurchaseEventLineRuleCollection().Rules);
        }
    }
}
