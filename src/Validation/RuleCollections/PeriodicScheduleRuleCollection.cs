/*
 * Registers the validation rules for a recurring schedule. They cover NextDueDate2 checks tied to
 * a twice-a-month frequency, an end date that must not precede the due dates, and bounds on Times
 * and RemainingTimes. They also limit NextDueDate relative to the present, the lock date, the
 * conversion date and the fiscal year. Unlike the other rule collections, the property names are
 * plain string constants, so renaming an IPeriodicSchedule property would not update them. Each
 * rule is added in the constructor with its handler, severity and message.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    public class PeriodicScheduleRuleCollection : RuleCollection<IPeriodicSchedule>
    {
        /// <summary>
        /// Rules report against the constant's value, not its name: PROPERTY_NEXT_DUE holds
        /// NextDueDate and PROPERTY_NEXT_DUE2 holds NextDueDate2.
        /// </summary>
        const string PROPERTY_END_DATE = "EndDate";
        const string PROPERTY_NEXT_DUE = "NextDueDate";
        const string PROPERTY_NEXT_DUE2 = "NextDueDate2";
        const string PROPERTY_TIMES = "Times";
        const string PROPERTY_REMAINING_TIMES = "RemainingTimes";

        public PeriodicScheduleRuleCollection()
        {
            // NextDueDate2 gets three rules: it must be present when the frequency is twice a
            // month, later than NextDueDate, and in the same month and year. By the messages, with
            // NextDue on the 1st, a NextDue2 on the 15th of that month passes, while the 1st
            // itself or a date in the next month fails.
            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.NextDue2OnlyForTwiceAMonth,
                severity: Severity.Error,
                propertyName: PROPERTY_NEXT_DUE2,
                messageTemplate: "NextDue2 must not be blank when frequency is TwiceAMonth."));

            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.NextDue2AfterNextDue,
                severity: Severity.Error,
                propertyName: PROPERTY_NEXT_DUE2,
                messageTemplate: "NextDue2 must not be less than or equal to NextDue."));

            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.NextDue2SameMonthYear,
                severity: Severity.Error,
                propertyName: PROPERTY_NEXT_DUE2,
                messageTemplate: "NextDue2 must be of same month and year with NextDue."
                 ));

            // Attached to EndDate, although its message compares EndDate against both NextDue and
            // NextDue2.
            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.EndDateAfterOrEqualNextDue,
                severity: Severity.Error,
                propertyName: PROPERTY_END_DATE,
                messageTemplate: "EndDate must not be less than NextDue and NextDue2."));

            // Times and RemainingTimes each get a nullable int minimum and maximum. The messages
            // say more than 0 and less than 100, which by them means 1 to 99 is accepted.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableIntegerMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_TIMES,
                messageTemplate: "Times must be more than 0."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableIntegerMaxValue,
                severity: Severity.Error,
                propertyName: PROPERTY_TIMES,
                messageTemplate: "Times must be less than 100."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableIntegerMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_REMAINING_TIMES,
                messageTemplate: "RemainingTimes must be more than 0."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableIntegerMaxValue,
                severity: Severity.Error,
                propertyName: PROPERTY_REMAINING_TIMES,
                messageTemplate: "RemainingTimes must be less than 100."));

            // A cross-field check reported against RemainingTimes. By the message, with Times at
            // 12, a RemainingTimes of 13 fails while 12 passes.
            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.RemainingTimesLessThanOrEqualTimes,
                severity: Severity.Error,
                propertyName: PROPERTY_REMAINING_TIMES,
                messageTemplate: "RemainingTimes must not be greater than Times."));

            // The messages call NextDueDate "Starting On". These four rules limit it, and only the
            // last, a warning, sets allowSaveToContinue.
            this.Add(new BusinessRule(
               handler: PeriodicScheduleValidation.StartDateValidation,
               severity: Severity.Error,
               propertyName: PROPERTY_NEXT_DUE,
               messageTemplate: "Starting on date must be current or future dates."
               ));

            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.ValidateNextDueDateInLockPeriod,
                severity: Severity.Error,
                propertyName: PROPERTY_NEXT_DUE,
                messageTemplate: "You may not enter Starting On dated in the lock date."));

            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.ValidateNextDueDateBeforeConversionMonth,
                severity: Severity.Error,
                propertyName: PROPERTY_NEXT_DUE,
                messageTemplate: "You may not enter Starting On before your conversion date."));

            this.Add(new BusinessRule(
                handler: PeriodicScheduleValidation.ValidateNextDueDateBeforeFinancialYear,
                severity: Severity.Warning,
                propertyName: PROPERTY_NEXT_DUE,
                messageTemplate: "You may not enter Starting On before the beginning of your fiscal year.",
                allowSaveToContinue: true));
        }
    }
}
