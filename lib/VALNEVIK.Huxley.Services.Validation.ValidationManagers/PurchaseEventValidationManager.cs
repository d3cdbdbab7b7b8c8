/*
 * A manager for IPurchaseEvent that only loads one rule collection into the inherited
 * ValidationManager. The attribute and generic argument name the same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseEventRuleCollection on IPurchaseEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseEvent))]
    public class PurchaseEventValidationManager : ValidationManager<IPurchaseEvent>
    {
        /// <summary>
        /// Needs only the company file, which is passed to the base constructor.
        /// </summary>
        public PurchaseEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a new parameterless collection, so every instance loads the same
            // set.
            AddBusinessRules(new PurchaseEventRuleCollection().Rules);
        }
    }
}
