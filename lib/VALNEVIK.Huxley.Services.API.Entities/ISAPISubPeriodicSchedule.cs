using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of SubPeriodicSchedule.
    /// </summary>
    public interface ISAPISubPeriodicSchedule : ISubPeriodicSchedule, ICloneable<ISAPISubPeriodicSchedule>
    {
    }
}
