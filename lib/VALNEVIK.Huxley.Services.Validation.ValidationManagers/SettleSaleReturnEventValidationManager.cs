/*
 * Loads the rules of SettleSaleReturnEventRuleCollection into a ValidationManager for
 * ISettleSaleReturnEvent when constructed. The attribute and the generic argument name the same
 * interface and should stay in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettleSaleReturnEventRuleCollection on ISettleSaleReturnEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettleSaleReturnEvent))]
    public class SettleSaleReturnEventValidationManager : ValidationManager<ISettleSaleReturnEvent>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public SettleSaleReturnEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own collection and adds its Rules once the base is set up.
            AddBusinessRules(new SettleSaleReturnEventRuleCollection().Rules);
        }
    }
}
