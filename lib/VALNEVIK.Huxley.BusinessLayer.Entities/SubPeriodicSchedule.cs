using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A periodic schedule that also falls due within each period, on its sub-period due date.
    /// </summary>
    public class SubPeriodicSchedule : PeriodicSchedule, ISAPISubPeriodicSchedule
    {
        public DateTime? SubPeriodNextDue { get; set; }

        public ScheduleFrequency SubPeriodFrequency { get; set; } = ScheduleFrequency.Daily;

        public int AdvancedDaysReminder { get; set; }

        ISAPISubPeriodicSchedule ICloneable<ISAPISubPeriodicSchedule>.Clone()
        {
            return CloneAs<ISAPISubPeriodicSchedule>();
        }
    }
}
