/*
 * Registers one Error rule for ICalendarDay, keyed to CalendarDate. It uses
 * CalendarDayValidation.ValidateCalendarDayDate to reject a day whose date matches an existing
 * CalendarDay.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CalendarDayRuleCollection : RuleCollection<ICalendarDay>
    {
        private const string PROPERTY_CALENDARDATE = "CalendarDate";

        public CalendarDayRuleCollection()
        {
            Add(new BusinessRule(CalendarDayValidation.ValidateCalendarDayDate, Severity.Error,
                PROPERTY_CALENDARDATE, "A CalendarDay with this date already exists"));
        }

    }
}
