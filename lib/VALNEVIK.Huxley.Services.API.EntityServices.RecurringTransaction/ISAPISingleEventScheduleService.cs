using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the singleEventSchedule service.
    /// </summary>
    public interface ISAPISingleEventScheduleService : IIntSingleEventScheduleService, ISAPIScheduleServiceBase<ISingleEventSchedule>
    {
    }
}
