/*
 * Builds the validation manager for IEventRoot objects from the rules of a single collection
 * loaded at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EventRootRuleCollection on IEventRoot.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEventRoot))]
    public class EventRootValidationManager : ValidationManager<IEventRoot>
    {
        /// <summary>
        /// companyFile goes to the base unchanged.
        /// </summary>
        public EventRootValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and passes only its Rules on.
            AddBusinessRules(new EventRootRuleCollection().Rules);
        }
    }
}
