/*
 * A manager for IPurchaseEventFreightLine whose only work is loading one rule collection at
 * construction. The attribute and generic argument name the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseEventFreightLineRuleCollection on IPurchaseEventFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseEventFreightLine))]
    public class PurchaseEventFreightLineValidationManager : ValidationManager<IPurchaseEventFreightLine>
    {
        /// <summary>
        /// The company file goes straight to the base ValidationManager constructor.
        /// </summary>
        public PurchaseEventFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per manager provides the rules, added in one call.
            AddBusinessRules(new PurchaseEventFreightLineRuleCollection().Rules);
        }
    }
}
