/*
 * Loads the rules of SettlePurchaseReturnEventRuleCollection into a ValidationManager for
 * ISettlePurchaseReturnEvent when constructed. The attribute and the generic argument name the
 * same interface, so keep them in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettlePurchaseReturnEventRuleCollection on ISettlePurchaseReturnEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettlePurchaseReturnEvent))]
    public class SettlePurchaseReturnEventValidationManager : ValidationManager<ISettlePurchaseReturnEvent>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public SettlePurchaseReturnEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added after the base is built, from a collection created for this instance
            // alone.
            AddBusinessRules(new SettlePurchaseReturnEventRuleCollection().Rules);
        }
    }
}
