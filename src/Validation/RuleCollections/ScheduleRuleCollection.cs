/*
 * Registers the error rules for a schedule. Four common string rules cover Name: it is required,
 * has a maximum length, and may have no leading or trailing spaces. Two schedule-specific
 * validators then check Actions, and their messages require exactly one action with a valid action
 * id.
 */
using System;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ScheduleRuleCollection : RuleCollection<ISchedule>
    {
        private const string PROPERTY_NAME = "Name";
        private const string PROPERTY_NEXT_DUE = "NextDue";
        private const string PROPERTY_ACTIONS = "Actions";
        public ScheduleRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_NAME, "Name should not be blank."));
            // The maximum length is not passed here, so the 30 in the message must match whatever
            // limit the common rule applies.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NAME, "Name must not more than 30 characters."));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_NAME, "Name cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_NAME, "Name cannot contain trailing spaces."));
            // Both action rules name the same Actions property, so the count and the id check can
            // each add a message to it.
            Add(new BusinessRule(ScheduleValidation.ActionCountIsOne, Severity.Error, PROPERTY_ACTIONS, "Schedule must have only 1 Action."));
            Add(new BusinessRule(ScheduleValidation.ActionIdIsValid, Severity.Error, PROPERTY_ACTIONS, "Schedule must have valid ActionId."));
        }
    }
}
