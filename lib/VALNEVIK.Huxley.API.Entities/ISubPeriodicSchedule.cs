using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A periodic schedule that also falls due within each period.
    /// </summary>
    public interface ISubPeriodicSchedule : IPeriodicSchedule
    {
        DateTime? SubPeriodNextDue { get; set; }

        /// <summary>How often it falls due within a period.</summary>
        ScheduleFrequency SubPeriodFrequency { get; set; }

        /// <summary>How many days before the period's due date the sub-period due dates begin.</summary>
        int AdvancedDaysReminder { get; set; }
    }
}
