using System;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Results never go past MaxDueDateValue; any overflow is clamped to it.
    /// </summary>
    internal class CalculateNextDueDateHelper
    {

        /// <summary>
        /// Returned in place of throwing when adding to a date passes the DateTime range.
        /// </summary>
        private static readonly DateTime MaxDueDateValue = DateTime.MaxValue.Date;

        /// <summary>
        /// Calculate anchor date of next event by adding number of days
        /// </summary>
        /// <param name="nextDue">Date of next due date</param>
        /// <param name="days">number of days addition required</param>
        /// <returns>Next due date</returns>
        public static DateTime ByDays(DateTime nextDue, int days)
        {
            return ExecuteDateAddMethod(() => nextDue.AddDays(days));
        }

        /// <summary>
        /// Calculate anchor date of next event by adding number of months
        /// </summary>
        /// <param name="startDate">start date</param>
        /// <param name="nextDue">Date of next due date</param>
        /// <param name="months">number of months addition required</param>
        /// <returns>Next due date</returns>
        public static DateTime ByMonths(DateTime startDate, DateTime nextDue, int months)
        {
            var dueDate = ExecuteDateAddMethod(() => nextDue.AddMonths(months));

            // Keeps month-end schedules at month end. Example: start Jan 31, nextDue Feb 28, plus
            // one month gives Mar 28, which becomes Mar 31.
            if (dueDate != MaxDueDateValue && dueDate.Day != startDate.Day && DateUtility.IsLastDayInMonth(startDate))
            {
                dueDate = DateUtility.GetLastDayOfThisMonth(dueDate);
            }
            else if (dueDate != MaxDueDateValue && dueDate.Day != startDate.Day && !DateUtility.IsLastDayInMonth(startDate) && DateTime.DaysInMonth(dueDate.Year, dueDate.Month) >= startDate.Day)
            {
                dueDate = new DateTime(dueDate.Year, dueDate.Month, startDate.Day);
            }

            return dueDate;
        }

        /// <summary>
        /// Calculate anchor date of next event by adding number of years
        /// </summary>
        /// <param name="startDate">start date</param>
        /// <param name="nextDue">Date of next due date</param>
        /// <param name="years">number of years addition required</param>
        /// <returns>Next due date</returns>
        public static DateTime ByYears(DateTime startDate, DateTime nextDue, int years)
        {
            // Counts whole years elapsed as days / 365, then adds from startDate rather than from
            // nextDue, so the anniversary day is kept.
            var days = (nextDue - startDate).Days;
            // Example: 730 days elapsed plus 1 year gives totalYears 3. Leap days can make days /
            // 365 round up a year early over long spans.
            var totalYears = days/365 + years;

            return ExecuteDateAddMethod(() => startDate.AddYears(totalYears));
        }


        /// <summary>
        /// Only ArgumentOutOfRangeException is caught; other exceptions propagate.
        /// </summary>
        private static DateTime ExecuteDateAddMethod(Func<DateTime> addMethod)
        {
            try
            {
                return addMethod();
            }
            catch (ArgumentOutOfRangeException)
            {
                return MaxDueDateValue;
            }
        }
    }
}
