/*
 * Matches schedules whose next due date is on or before the given date; the unit of work is not
 * used.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// Schedules due on or before a date.
    /// </summary>
    public class ScheduleDueCriterion : IScheduleCriterion
    {
        private readonly DateTime _dueDate;

        public ScheduleDueCriterion(DateTime dueDate)
        {
            _dueDate = dueDate;
        }

        public bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule)
        {
            // Equal values match, so a schedule due exactly at the cutoff is included.
            return schedule.NextDueDate <= _dueDate;
        }
    }
}
