using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The published side of the subPeriodicSchedule service.
    /// </summary>
    public interface IIntSubPeriodicScheduleService : ISubPeriodicScheduleService, IIntBusinessObjectService<ISubPeriodicSchedule>
    {
    }
}
