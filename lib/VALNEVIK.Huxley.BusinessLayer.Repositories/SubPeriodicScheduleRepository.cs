using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The sub-periodic schedules.
    /// </summary>
    public class SubPeriodicScheduleRepository : ScheduleRepositoryBase<SubPeriodicSchedule, ISAPISubPeriodicSchedule>
    {
    }
}
