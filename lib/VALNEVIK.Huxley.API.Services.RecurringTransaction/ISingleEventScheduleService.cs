using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The singleEventSchedules of a company file, and running them when they fall due.
    /// </summary>
    public interface ISingleEventScheduleService : IScheduleServiceBase<ISingleEventSchedule>
    {

    }
}
