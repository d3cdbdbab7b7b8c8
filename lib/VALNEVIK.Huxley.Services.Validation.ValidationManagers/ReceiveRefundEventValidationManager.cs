/*
 * The attribute ties this manager to IReceiveRefundEvent. It feeds one rule set into
 * ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReceiveRefundEventRuleCollection on IReceiveRefundEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceiveRefundEvent))]
    public class ReceiveRefundEventValidationManager : ValidationManager<IReceiveRefundEvent>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs first.
        /// </summary>
        public ReceiveRefundEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is created per instance. Its Rules are handed on, and the
            // collection is dropped.
            AddBusinessRules(new ReceiveRefundEventRuleCollection().Rules);
        }
    }
}
