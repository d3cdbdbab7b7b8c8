using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The schedules of a company file, and running them when they fall due.
    /// </summary>
    public interface IScheduleService : IScheduleServiceBase<ISchedule>
    {

    }
}
