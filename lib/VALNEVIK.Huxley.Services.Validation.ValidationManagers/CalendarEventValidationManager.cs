/*
 * Gives ICalendarEvent its validation manager. The company file goes to the base class, and
 * CalendarEventRuleCollection's rules are loaded in the same constructor call.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CalendarEventRuleCollection on ICalendarEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICalendarEvent))]
    public class CalendarEventValidationManager : ValidationManager<ICalendarEvent>
    {
        public CalendarEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only this one collection's rules are added.
            AddBusinessRules(new CalendarEventRuleCollection().Rules);
        }
    }
}
