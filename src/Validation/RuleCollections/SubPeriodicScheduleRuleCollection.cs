/*
 * Registers the validation rules for an ISubPeriodicSchedule at Error severity with RuleType.IO.
 * It places a lower and an upper integer bound on the reminder-days property and adds two
 * schedule-specific checks, one reported against the frequency property and one against the
 * actions property.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SubPeriodicScheduleRuleCollection : RuleCollection<ISubPeriodicSchedule>
    {
        private const string PROPERTY_SUB_PERIOD_NEXT_DUE = "SubPeriodNextDue";
        /// <summary>
        /// The key string is AdvancedDaysReminder, which differs from the constant's name, and the
        /// rules report under the string.
        /// </summary>
        private const string PROPERTY_ADVANCE_DAYS_REMINDER = "AdvancedDaysReminder";
        private const string PROPERTY_SUB_PERIOD_FREQUENCY = "SubPeriodFrequency";
        private const string PROPERTY_ACTIONS = "Actions";

        public SubPeriodicScheduleRuleCollection()
        {
            // Going by the two messages, 0 fails the lower bound and 100 fails the upper one, so 1
            // through 99 pass.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_ADVANCE_DAYS_REMINDER, "AdvancedDaysReminder must be more than 0.", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_ADVANCE_DAYS_REMINDER, "AdvancedDaysReminder must be less than 100.", RuleType.IO));            
            Add(new BusinessRule(SubPeriodicScheduleValidation.SubPeriodFrequencyIsDaily, Severity.Error, PROPERTY_SUB_PERIOD_FREQUENCY, "Actions must be of type PromptUserxx.", RuleType.IO));
            Add(new BusinessRule(SubPeriodicScheduleValidation.ActionIsPromptUserType, Severity.Error, PROPERTY_ACTIONS, "Actions must be of type PromptUserxx.", RuleType.IO));
        }
    }
}
