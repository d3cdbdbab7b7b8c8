/*
 * Loads the rules of SettlePurchaseReturnEventLineBaseRuleCollection into a ValidationManager for
 * ISettlePurchaseReturnEventLineBase on construction. The attribute's interface and the generic
 * argument are the same and must stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SettlePurchaseReturnEventLineBaseRuleCollection on ISettlePurchaseReturnEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISettlePurchaseReturnEventLineBase))]
    public class SettlePurchaseReturnEventLineBaseValidationManager : ValidationManager<ISettlePurchaseReturnEventLineBase>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs before the
        /// body.
        /// </summary>
        public SettlePurchaseReturnEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh rule collection is built for each manager; its Rules are added and the
            // collection object is discarded.
            AddBusinessRules(new SettlePurchaseReturnEventLineBaseRuleCollection().Rules);
        }
    }
}
