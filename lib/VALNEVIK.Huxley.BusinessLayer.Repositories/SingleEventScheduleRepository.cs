using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The single-event schedules.
    /// </summary>
    public class SingleEventScheduleRepository : ScheduleRepositoryBase<SingleEventSchedule, ISAPISingleEventSchedule>
    {
    }
}
