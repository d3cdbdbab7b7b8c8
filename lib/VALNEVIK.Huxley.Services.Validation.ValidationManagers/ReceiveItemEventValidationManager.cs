/*
 * The attribute registers this manager for IReceiveItemEvent. It adds a single rule set to
 * ValidationManager.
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
    /// Runs the rules of ReceiveItemEventRuleCollection on IReceiveItemEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReceiveItemEvent))]
    public class ReceiveItemEventValidationManager : ValidationManager<IReceiveItemEvent>
    {
        /// <summary>
        /// The company file is passed to the base constructor, which runs first.
        /// </summary>
        public ReceiveItemEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the Rules of a newly made collection are handed to the base. No reference to
            // the collection remains in this class.
            AddBusinessRules(new ReceiveItemEventRuleCollection().Rules);
        }
    }
}
