/*
 * The attribute pairs this manager with IReceiveRefundForPurchaseEventLine. It has no fields and
 * defers all logic but its rule choice to ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceiveRefundForPurchaseEventLineRuleCollection on IReceiveRefundForPurchaseEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceiveRefundForPurchaseEventLine))]
    public class ReceiveRefundForPurchaseEventLineValidationManager : ValidationManager<IReceiveRefundForPurchaseEventLine>
    {
        /// <summary>
        /// The company file goes to the base constructor before any rules are registered.
        /// </summary>
        public ReceiveRefundForPurchaseEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is built for each manager instance. Only its Rules reach
            // AddBusinessRules, and the collection object is not stored.
            AddBusinessRules(new ReceiveRefundForPurchaseEventLineRuleCollection().Rules);
        }
    }
}
