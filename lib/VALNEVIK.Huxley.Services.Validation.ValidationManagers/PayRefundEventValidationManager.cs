/*
 * A manager for IPayRefundEvent that inherits all behaviour and only loads one rule collection.
 * The attribute names the same interface as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayRefundEventRuleCollection on IPayRefundEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayRefundEvent))]
    public class PayRefundEventValidationManager : ValidationManager<IPayRefundEvent>
    {
        /// <summary>
        /// Only the company file is taken and it goes to the base class.
        /// </summary>
        public PayRefundEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per instance supplies the rules, added once here.
            AddBusinessRules(new PayRefundEventRuleCollection().Rules);
        }
    }
}
