using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The subPeriodicSchedules of a company file, and running them when they fall due.
    /// </summary>
    public interface ISubPeriodicScheduleService : IScheduleServiceBase<ISubPeriodicSchedule>
    {
        void Reschedule(ISubPeriodicSchedule schedule);

        void Reschedule(ISubPeriodicSchedule schedule, DateTime nextDueDate);
    }
}
