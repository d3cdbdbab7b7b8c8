/*
 * Loads the rules of SingleEventScheduleRuleCollection into a ValidationManager for
 * ISingleEventSchedule on construction. The attribute's type equals the generic argument, so keep
 * both in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SingleEventScheduleRuleCollection on ISingleEventSchedule.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISingleEventSchedule))]
    public class SingleEventScheduleValidationManager : ValidationManager<ISingleEventSchedule>
    {
        /// <summary>
        /// The company file is handed straight to the base constructor, which runs before this
        /// body.
        /// </summary>
        public SingleEventScheduleValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own rule collection; only its Rules are added and the
            // collection is not stored.
            AddBusinessRules(new SingleEventScheduleRuleCollection().Rules);
        }
    }
}
