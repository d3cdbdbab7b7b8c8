/*
 * Service contract for calendar days that adds queries by month and by date, working-date lookups,
 * and the setup or update of days off from weekday-to-bool pairs.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface ICalendarDayService : IBusinessObjectService<ICalendarDay>
    {
        IEnumerable<ICalendarDay> GetCalendarDaysByMonth(DateTime calendarMonth);

        ICalendarDay GetCalendarDayByDate(DateTime calendarDate);

        /// <summary>
        /// This takes many start dates at once and returns a dictionary keyed by DateTime, so
        /// duplicate input dates cannot each get their own entry.
        /// </summary>
        Dictionary<DateTime, DateTime> GetEarliestWorkingDates(IEnumerable<DateTime> fromDates);

        DateTime GetNextWorkingDate(DateTime fromDate);

        DateTime GetEarliestWorkingDate(DateTime fromDate);

        void UpdateDaysOff(IEnumerable<KeyValuePair<DayOfWeek, bool>> standardWeekDays, IEnumerable<ICalendarDay> customOpenDays);

        void InitialiseDaysOff(IEnumerable<KeyValuePair<DayOfWeek, bool>> standardWeekDays);
    }
}
