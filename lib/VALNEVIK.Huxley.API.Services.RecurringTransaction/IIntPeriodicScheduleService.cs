using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The published side of the periodicSchedule service.
    /// </summary>
    public interface IIntPeriodicScheduleService : IPeriodicScheduleService, IIntBusinessObjectService<IPeriodicSchedule>
    {
    }
}
