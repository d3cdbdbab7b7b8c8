/*
 * Loads the rules of SettleSaleReturnEventLineBaseRuleCollection into a ValidationManager for
 * ISettleSaleReturnEventLineBase on construction. The attribute's interface equals the generic
 * argument, so change both together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettleSaleReturnEventLineBaseRuleCollection on ISettleSaleReturnEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettleSaleReturnEventLineBase))]
    public class SettleSaleReturnEventLineBaseValidationManager : ValidationManager<ISettleSaleReturnEventLineBase>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs first.
        /// </summary>
        public SettleSaleReturnEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a rule collection created fresh for this manager; the collection
            // itself is not kept.
            AddBusinessRules(new SettleSaleReturnEventLineBaseRuleCollection().Rules);
        }
    }
}
