/*
 * Reads calendar days by month, by single date, by weekday, and as a working-day map over a date
 * range. Month reads use a half-open range from the first of the month.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CalendarDayRepository : RepositoryBase<CalendarDay, ISAPICalendarDay>, ICalendarDayRepository
    {
        public IEnumerable<ISAPICalendarDay> GetCalendarDaysByMonth(IUnitOfWork uow, DateTime calendarMonth)
        {
            // Any day in a month maps to the first of that month, and to is the first of the next
            // month, so every day of the month falls in the range [from, to).
            var from = new DateTime(calendarMonth.Year, calendarMonth.Month, 1);
            var to = from.AddMonths(1);
            return Table(uow).Where(d => d.CalendarDate >= from && d.CalendarDate < to).OrderBy(d => d.CalendarDate);
        }

        public ISAPICalendarDay GetCalendarDayByDate(IUnitOfWork uow, DateTime calendarDate)
        {
            // The time part is dropped, so only a stored value equal to that day's midnight
            // matches.
            var date = calendarDate.Date;
            return Table(uow).FirstOrDefault(d => d.CalendarDate == date);
        }

        /// <summary>
        /// The days in the range (both ends included) that the calendar marks, each with whether it is worked.
        /// </summary>
        public IDictionary<DateTime, bool> GetWorkingDatesByDateRange(IUnitOfWork uow, DateTime fromDate, DateTime toDate)
        {
            // Both ends compare against midnight and are inclusive. After loading, days are
            // grouped by date so a day stored twice yields one key, and the first row read decides
            // IsWorkingDay. Days with no row are absent from the map.
            return Table(uow)
                .Where(d => d.CalendarDate >= fromDate.Date && d.CalendarDate <= toDate.Date)
                .ToList()
                .GroupBy(d => d.CalendarDate.Date)
                .ToDictionary(g => g.Key, g => g.First().IsWorkingDay);
        }

        public IEnumerable<ISAPICalendarDay> GetItemsByDayOfWeek(IUnitOfWork uow, DayOfWeek dayOfWeek)
        {
            // The whole table is read, and the weekday filter runs in memory.
            return Table(uow).ToList().Where(d => d.CalendarDate.DayOfWeek == dayOfWeek).ToList();
        }
    }
}
