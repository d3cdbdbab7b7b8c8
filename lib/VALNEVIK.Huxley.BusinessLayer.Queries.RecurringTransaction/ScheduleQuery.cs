/*
 * Holds schedule criteria and tests one schedule at a time against all of them, passing the unit
 * of work to each one.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// The schedules that meet every criterion added.
    /// </summary>
    public class ScheduleQuery
    {
        private readonly List<IScheduleCriterion> _criteria = new List<IScheduleCriterion>();

        public void Add(IScheduleCriterion criterion)
        {
            _criteria.Add(criterion);
        }

        public bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule)
        {
            // All stops at the first criterion that fails, and with no criteria added every
            // schedule matches.
            return _criteria.All(c => c.IsMatch(uow, schedule));
        }
    }
}
