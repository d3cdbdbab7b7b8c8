using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the periodicSchedule service.
    /// </summary>
    public interface ISAPIPeriodicScheduleService : IIntPeriodicScheduleService, ISAPIScheduleServiceBase<IPeriodicSchedule>
    {
    }
}
