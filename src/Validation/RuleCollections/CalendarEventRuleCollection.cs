/*
 * Registers the rules for ICalendarEvent. The Description must be present and within the length
 * the message states. CalendarEventValidation limits events to one per month, keyed to
 * CalendarDate.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CalendarEventRuleCollection : RuleCollection<ICalendarEvent>
    {
        private const string PROPERTY_DESC = "Description";
        private const string PROPERTY_DATE = "CalendarDate";

        public CalendarEventRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error
                , PROPERTY_DESC, "Description field cannot be blank"));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error
                , PROPERTY_DESC, "Maximum number of characters can be 255"));
            // The limit is per month, not per date, so two events on different days of the same
            // month conflict.
            Add(new BusinessRule(CalendarEventValidation.ValidateMonthDoesntAlreadyExist, Severity.Error
                , PROPERTY_DATE, "Calendar Events can only be one per month"));
        }

    }
}
