/*
 * Matches a schedule if any of its actions, looked up by record id in the data context, has an
 * ActionType whose int value is in the given list.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// Schedules with an action that makes one of the given kinds of transaction (ActionTemplateType values).
    /// </summary>
    public class ScheduleActionTypeCriterion : IScheduleCriterion
    {
        private readonly IList<int> _actionTypes;

        public ScheduleActionTypeCriterion(IList<int> actionTypes)
        {
            _actionTypes = actionTypes;
        }

        public bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule)
        {
            var ids = schedule.Actions.ToList();
            // uow must be a HuxleyDataContext, or the cast throws. Only the id filter runs in the
            // database; the type test runs in memory, and a schedule with no actions never
            // matches.
            return ((HuxleyDataContext)uow).GetTable<CreateFromTemplateAction>()
                .Where(a => ids.Contains(a.RecordID))
                .AsEnumerable()
                .Any(a => _actionTypes.Contains((int)a.ActionType));
        }
    }
}
