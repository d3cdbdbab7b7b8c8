/*
 * Business rules for periodic schedules, each returning true to pass or setting args.Result.Code
 * and returning false. They tie the optional second due date to the twice-a-month frequency, order
 * and place the due and end dates, keep repeat counts consistent, and check the next due date
 * against the lock date, financial year start and conversion date. One rule loads the schedule's
 * first action through the company file's repository factory to reject past start dates for
 * template-creating actions.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PeriodicScheduleValidation
    {
        public static bool NextDue2OnlyForTwiceAMonth(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;

            // Both directions are enforced: Monthly2Times needs NextDueDate2, and any other
            // frequency must leave it null.
            if (schedule.Frequency == ScheduleFrequency.Monthly2Times)
            {
                if (schedule.NextDueDate2 == null)
                {
                    args.Result.Code = ValidationCodes.PeriodicScheduleNextDue2MustHaveDate;
                    return false;
                }
            }
            else if (schedule.NextDueDate2 != null)
            {
                args.Result.Code = ValidationCodes.PeriodicScheduleNextDue2MustBeEmpty;
                return false;
            }

            return true;
        }

        public static bool NextDue2AfterNextDue(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;

            // An equal second date also fails, and the code set differs between a new schedule and
            // an edited one.
            if (schedule.NextDueDate2 != null && schedule.NextDueDate2 <= schedule.NextDueDate)
            {
                args.Result.Code = schedule.IsNew ? ValidationCodes.PeriodicScheduleNextDue2MustBeAfterNextDueForCreate : ValidationCodes.PeriodicScheduleNextDue2MustBeAfterNextDueForEdit;
                return false;
            }

            return true;
        }

        public static bool NextDue2SameMonthYear(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;

            // Applies only to new schedules, so an edited schedule may hold dates in different
            // months. Example: a first date on the last day of one month and a second on the first
            // day of the next fails, although they are a day apart.
            if (schedule.NextDueDate2 != null && schedule.IsNew)
            {
                if (schedule.NextDueDate2.Value.Month != schedule.NextDueDate.Month ||
                    schedule.NextDueDate2.Value.Year != schedule.NextDueDate.Year)
                {
                    args.Result.Code = ValidationCodes.PeriodicScheduleNextDue2MustBeInSameMonthAs;
                    return false;
                }
            }

            return true;
        }
        public static bool EndDateAfterOrEqualNextDue(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;

            // Only the EndDate recurrence is checked. There an end date is required and may equal
            // NextDueDate, and the comparison uses full DateTime values rather than just the date
            // parts.
            if (schedule.EndDate.HasValue && schedule.Recurrence == RepetitionType.EndDate)
            {
                if (schedule.EndDate.Value < schedule.NextDueDate)
                {
                    args.Result.Code = ValidationCodes.PeriodicScheduleEndDateAfterOrEqualNextDue;
                    return false;
                }
            }
            else if (schedule.Recurrence == RepetitionType.EndDate)
            {
                args.Result.Code = ValidationCodes.PeriodicScheduleEndDateMustHaveValue;
                return false;
            }

            return true;
        }

        public static bool StartDateValidation(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;
            var cf = args.CompanyFile;
            var uow = args.DataSession as IUnitOfWork;

            // A schedule with no actions passes; only the first action id is examined.
            if (schedule.Actions.Count > 0)
            {
                var actionId = schedule.Actions.First();
                var action = ((VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile)cf).RepositoryFactory
                                            .GetRepository<ISAPIAction>()
                                            .GetItemById(uow, actionId);

                if (action != null)
                {
                    // Matches on the name of the runtime type's direct base class, so neither
                    // CreateFromTemplateAction itself nor a class two levels below it matches. For
                    // a matching action, only new schedules are checked, and a NextDueDate earlier
                    // than TodayForServices fails.
                    if (action.GetType().BaseType.Name == "CreateFromTemplateAction" &&
                        schedule.IsNew &&
                        schedule.NextDueDate < DateUtility.TodayForServices())
                    {
                        args.Result.Code = ValidationCodes.PeriodicScheduleStartDateInvalidPastDate;
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool ValidateNextDueDateInLockPeriod(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;
            var lockPeriodDate = GetLockPeriodDate(args.Context);

            // Skipped when lock periods are off; a next due date on the lock date itself passes.
            if (lockPeriodDate != null)
            {
                if (schedule.NextDueDate.Date.CompareTo(((DateTime)lockPeriodDate).Date) < 0)
                {
                    args.Result.Code = ValidationCodes.ScheduleLockPeriodEffectOnNextDue;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateNextDueDateBeforeFinancialYear(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;
            var start = args.Context.AccountingProperties.StartOfFinancialYear;
            if (schedule.NextDueDate.Date.CompareTo(start.Date) < 0)
            {
                // As with pay runs, the code is set by PreviousFinancialYearValidation from args.
                PreviousFinancialYearValidation.SetPreviousFinancialYearErrorCodeBaseOnEntitlement(args);
                return false;
            }

            return true;
        }

        public static bool ValidateNextDueDateBeforeConversionMonth(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;
            var convertDate = args.Context.AccountingProperties.ConvertDate;

            // Time of day is dropped on both sides, so a next due date on the conversion date's
            // day passes.
            if (schedule.NextDueDate.Date.CompareTo(convertDate.Date) < 0)
            {
                args.Result.Code = ValidationCodes.ScheduleNextDueDateBeforeConversionDate;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns LockDate only while LockPeriods is on; null means no lock check.
        /// </summary>
        private static DateTime? GetLockPeriodDate(Services.API.Validation.IValidationContext context)
        {
            var preferences = context.Preferences;
            if (preferences.LockPeriods)
            {
                return preferences.LockDate;
            }
            return null;
        }

        public static bool RemainingTimesLessThanOrEqualTimes(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (IPeriodicSchedule)businessObject;

            // Without Times, no count rule applies. With Times set, RemainingTimes must be set and
            // must not exceed it: Times 12 with RemainingTimes 12 passes, and 13 fails.
            if (schedule.Times != null)
            {
                if (schedule.RemainingTimes != null)
                {
                    if (schedule.RemainingTimes.Value > schedule.Times.Value)
                    {
                        args.Result.Code = ValidationCodes.PeriodicScheduleRemainingTimesMustBeLessThanTimes;
                        return false;
                    }
                }
                else
                {
                    args.Result.Code = ValidationCodes.PeriodicScheduleRemainingTimesMustHaveValue;
                    return false;
                }
            }

            return true;
        }
    }
}
