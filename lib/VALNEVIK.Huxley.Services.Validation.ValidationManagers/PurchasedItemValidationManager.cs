/*
 * The attribute pairs this manager with IPurchasedItem. It has no state of its own and adds one
 * rule set to ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchasedItemRuleCollection on IPurchasedItem.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchasedItem))]
    public class PurchasedItemValidationManager : ValidationManager<IPurchasedItem>
    {
        /// <summary>
        /// The base constructor takes the company file before the body runs.
        /// </summary>
        public PurchasedItemValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction makes a new collection and passes only its Rules on. The
            // collection object is not stored.
            AddBusinessRules(new PurchasedItemRuleCollection().Rules);
        }
    }
}
