/*
 * Matches schedules of every frequency except one; the unit of work is not used.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// Schedules of any frequency but one.
    /// </summary>
    public class ScheduleFrequencyNotCriterion : IScheduleCriterion
    {
        private readonly short _frequency;

        public ScheduleFrequencyNotCriterion(short frequency)
        {
            _frequency = frequency;
        }

        public bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule)
        {
            // The frequency is compared as a short, so the caller passes the numeric code: 3
            // excludes only schedules whose Frequency casts to 3.
            return (short)schedule.Frequency != _frequency;
        }
    }
}
