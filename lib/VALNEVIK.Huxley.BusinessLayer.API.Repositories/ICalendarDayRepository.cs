/*
 * Declares the repository of calendar days, read by month, by single date or by weekday, or over a
 * date range as dates mapped to a flag.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICalendarDayRepository : IRepository<ISAPICalendarDay>
    {
        IEnumerable<ISAPICalendarDay> GetCalendarDaysByMonth(IUnitOfWork uow, DateTime calendarMonth);

        ISAPICalendarDay GetCalendarDayByDate(IUnitOfWork uow, DateTime calendarDate);

        IDictionary<DateTime, bool> GetWorkingDatesByDateRange(IUnitOfWork uow, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// DayOfWeek is the System enum, so Sunday through Saturday.
        /// </summary>
        IEnumerable<ISAPICalendarDay> GetItemsByDayOfWeek(IUnitOfWork uow, DayOfWeek dayOfWeek);
    }
}
