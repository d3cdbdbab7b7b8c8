using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The due schedules of the single-event and sub-periodic services. The schedules of a company file are
    /// shared by its users, so the user does not narrow them.
    /// </summary>
    public static class ScheduleServiceExtensions
    {
        /// <summary>
        /// The single-event schedules due on or before the date.
        /// </summary>
        public static IEnumerable<ISingleEventSchedule> GetDueSchedules(this ISAPISingleEventScheduleService service, IDataSession ds, DateTime dueDate, int userId)
        {
            return service.GetAllItems(ds).Where(s => s.DueDate <= dueDate).ToList();
        }

        /// <summary>
        /// The sub-periodic schedules whose sub-period (or, with none pending, whose period) is due on or
        /// before the date.
        /// </summary>
        public static IEnumerable<ISubPeriodicSchedule> GetDueSchedules(this ISAPISubPeriodicScheduleService service, IDataSession ds, DateTime dueDate, int userId)
        {
            return service.GetAllItems(ds).Where(s => (s.SubPeriodNextDue ?? s.NextDueDate) <= dueDate).ToList();
        }
    }
}
