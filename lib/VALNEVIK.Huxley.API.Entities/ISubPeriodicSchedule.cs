using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A periodic schedule that also falls due within each period.
    /// </summary>
    public interface ISubPeriodicSchedule : IPeriodicSchedule
    {
        DateTime? SubPeriodNextDue { get; set; }
    }
}
