using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// Schedules whose actions record transactions: a schedule with an action that only prompts the user to
    /// record one is not run by the periodic runs (they move a schedule on only for what they record).
    /// </summary>
    public class ScheduleRecordsTransactionsCriterion : IScheduleCriterion
    {
        public bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule)
        {
            var ids = schedule.Actions.ToList();
            return !((HuxleyDataContext)uow).GetTable<CreateFromTemplateAction>()
                .Where(a => ids.Contains(a.RecordID))
                .AsEnumerable()
                .Any(a => a.GetType().Name.StartsWith("PromptUserTo"));
        }
    }
}
