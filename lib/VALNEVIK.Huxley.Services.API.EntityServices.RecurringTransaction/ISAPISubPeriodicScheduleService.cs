using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the subPeriodicSchedule service.
    /// </summary>
    public interface ISAPISubPeriodicScheduleService : IIntSubPeriodicScheduleService, ISAPIScheduleServiceBase<ISubPeriodicSchedule>
    {
    }
}
