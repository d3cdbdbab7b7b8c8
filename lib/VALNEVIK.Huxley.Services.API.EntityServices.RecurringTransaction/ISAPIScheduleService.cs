using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the schedule service.
    /// </summary>
    public interface ISAPIScheduleService : IIntScheduleService, ISAPIScheduleServiceBase<ISchedule>
    {
    }
}
