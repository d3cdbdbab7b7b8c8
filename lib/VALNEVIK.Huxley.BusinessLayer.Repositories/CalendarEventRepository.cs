/*
 * Reads calendar events for a month or for a single day, using half-open ranges so that events
 * with a time of day are included.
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
    public class CalendarEventRepository : RepositoryBase<CalendarEvent, ISAPICalendarEvent>, ICalendarEventRepository
    {
        public IEnumerable<ISAPICalendarEvent> GetCalendarEventsByMonth(IUnitOfWork uow, DateTime eventDate)
        {
            // The range runs from the first of the event's month up to, but not including, the
            // first of the next month.
            var from = new DateTime(eventDate.Year, eventDate.Month, 1);
            var to = from.AddMonths(1);
            return Table(uow).Where(e => e.CalendarDate >= from && e.CalendarDate < to).OrderBy(e => e.CalendarDate);
        }

        public IEnumerable<ISAPICalendarEvent> GetCalendarEventsByDate(IUnitOfWork uow, DateTime eventDate)
        {
            // Any time on that day, up to but not including the next midnight, is included.
            var date = eventDate.Date;
            var next = date.AddDays(1);
            return Table(uow).Where(e => e.CalendarDate >= date && e.CalendarDate < next);
        }
    }
}
