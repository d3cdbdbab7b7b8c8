using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction
{
    /// <summary>
    /// A condition that a schedule meets or not.
    /// </summary>
    public interface IScheduleCriterion
    {
        bool IsMatch(IUnitOfWork uow, IPeriodicSchedule schedule);
    }
}
