/*
 * Declares the periodic schedule store, adding one query that filters schedules by a ScheduleQuery
 * within the caller's unit of work and returns them as IPeriodicSchedule.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The periodic schedules of a company file.
    /// </summary>
    public interface IPeriodicScheduleRepository : IRepository<ISAPIPeriodicSchedule>
    {
        IEnumerable<IPeriodicSchedule> GetItems(IUnitOfWork uow, ScheduleQuery query);
    }
}
