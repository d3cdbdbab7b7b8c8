using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The schedules of every kind.
    /// </summary>
    public class ScheduleRepository : ScheduleRepositoryBase<Schedule, ISAPISchedule>
    {
    }
}
