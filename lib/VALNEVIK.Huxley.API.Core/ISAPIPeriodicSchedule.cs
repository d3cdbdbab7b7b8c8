using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The service side of a periodic schedule.
    /// </summary>
    public interface ISAPIPeriodicSchedule : IPeriodicSchedule, ICloneable<ISAPIPeriodicSchedule>
    {
        new DateTime? LastPosted { get; set; }
    }
}
