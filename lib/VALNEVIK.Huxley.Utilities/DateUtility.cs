using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Dates and times as the services record them.
    /// </summary>
    public static class DateUtility
    {
        public static DateTime NowForServices()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The payroll year a date falls in, named by the calendar year in which it ends on 30 June.
        /// </summary>
        public static int GetPayrollYear(DateTime date)
        {
            return date.Month >= 7 ? date.Year + 1 : date.Year;
        }

        /// <summary>The last day (30 June) of the Australian financial year that the client's today falls in.</summary>
        public static DateTime GetCurrentClientEndOfFinancialYearDayAU()
        {
            return GetPayrollYear(NowForClient().Date).PayrollYearEndDate();
        }

        /// <summary>The first day of the payroll year before this one.</summary>
        public static DateTime PayrollPreviousYearStartDate(this int payrollYear)
        {
            return (payrollYear - 1).PayrollYearStartDate();
        }

        /// <summary>
        /// The first day of a payroll year: 1 July of the year before (payroll year 2027 starts on 1 July 2026).
        /// </summary>
        public static DateTime PayrollYearStartDate(this int payrollYear)
        {
            return new DateTime(payrollYear - 1, 7, 1);
        }

        /// <summary>
        /// The last day of a payroll year: 30 June of that year.
        /// </summary>
        public static DateTime PayrollYearEndDate(this int payrollYear)
        {
            return new DateTime(payrollYear, 6, 30);
        }

        /// <summary>
        /// The first day a payment summary covers: the employee's start date when it falls in the payroll year,
        /// else the first day of the year.
        /// </summary>
        public static DateTime PaymentSummaryStartDate(DateTime payrollYearStart, DateTime payrollYearEnd, DateTime startDate)
        {
            return startDate.Date < payrollYearStart.Date || startDate.Date > payrollYearEnd.Date ? payrollYearStart.Date : startDate.Date;
        }

        /// <summary>
        /// The last day a payment summary covers: the employee's end date when it falls in the payroll year, else
        /// the last day of the year.
        /// </summary>
        public static DateTime PaymentSummaryEndDate(DateTime payrollYearStart, DateTime payrollYearEnd, DateTime endDate)
        {
            return endDate.Date < payrollYearStart.Date || endDate.Date > payrollYearEnd.Date ? payrollYearEnd.Date : endDate.Date;
        }

        /// <summary>A date as the annual report files write it, ddMMyyyy; no date is eight zeros.</summary>
        public static string FormattedAtoDate(this DateTime? date)
        {
            return date == null ? new string('0', 8) : date.Value.ToString("ddMMyyyy");
        }

        /// <summary>A date as the annual report files write it, ddMMyyyy.</summary>
        public static string FormattedAtoDate(this DateTime date)
        {
            return date.ToString("ddMMyyyy");
        }

        /// <summary>
        /// The time on the client's clock.
        /// </summary>
        public static DateTime NowForClient()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Today's date (no time of day) as the services record it.
        /// </summary>
        public static DateTime TodayForServices()
        {
            return NowForServices().Date;
        }

        /// <summary>
        /// The last day of the month.
        /// </summary>
        public static DateTime GetMonthEndDay(int year, int month)
        {
            return new DateTime(year, month, DateTime.DaysInMonth(year, month));
        }

        public static bool IsLastDayInMonth(DateTime date)
        {
            return date.Day == DateTime.DaysInMonth(date.Year, date.Month);
        }

        /// <summary>The last moment of the date's day.</summary>
        public static DateTime GetEndOfDay(DateTime date)
        {
            return date.Date.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// The financial year of a date (the calendar year in which that financial year ends) and its period in that
        /// year: 1 for the month after the last month of the previous year, ... 12 for the last month. With the flag
        /// set ("use 13 period calculation", as its callers say: a year of the 12 months and the 13th, year-end
        /// adjustment, period) a date is in its month as well: only a transaction marked as a year-end adjustment
        /// goes to period 13, and a date is no such mark.
        /// </summary>
        public static void GetFinancialYearAndPeriod(DateTime date, bool isTaxPeriod, int lastFiscalMonth, int currentFiscalYear, out int yearIndex, out int periodIndex)
        {
            yearIndex = date.Month > lastFiscalMonth ? date.Year + 1 : date.Year;
            periodIndex = ((date.Month - lastFiscalMonth - 1 + 24) % 12) + 1;
        }

        public static DateTime GetFirstDayOfThisMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
        }

        public static DateTime GetLastDayOfThisMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), date.Hour, date.Minute, date.Second, date.Kind);
        }
    }
}
