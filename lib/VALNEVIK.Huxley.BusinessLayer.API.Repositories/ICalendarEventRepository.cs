/*
 * Declares the repository of calendar events, read for a whole month or for one day; both lookups
 * take a DateTime and a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICalendarEventRepository : IRepository<ISAPICalendarEvent>
    {
        IEnumerable<ISAPICalendarEvent> GetCalendarEventsByMonth(IUnitOfWork uow, DateTime eventDate);

        IEnumerable<ISAPICalendarEvent> GetCalendarEventsByDate(IUnitOfWork uow, DateTime eventDate);
    }
}
