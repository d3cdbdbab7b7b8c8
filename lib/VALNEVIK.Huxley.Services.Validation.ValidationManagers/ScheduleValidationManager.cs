/*
 * Loads the rules of ScheduleRuleCollection into a ValidationManager for ISchedule when
 * constructed. The attribute and the generic argument name the same interface and should change
 * together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ScheduleRuleCollection on ISchedule.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISchedule))]
    public class ScheduleValidationManager : ValidationManager<ISchedule>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it completes before this body
        /// runs.
        /// </summary>
        public ScheduleValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own rule collection; only its Rules reach the base and the
            // collection is not stored.
            AddBusinessRules(new ScheduleRuleCollection().Rules);
        }
    }
}
