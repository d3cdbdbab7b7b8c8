using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A schedule that falls due at its frequency, from its start date, until its repeats or its end date run out.
    /// </summary>
    public class PeriodicSchedule : Schedule, ISAPIPeriodicSchedule
    {
        public ScheduleFrequency Frequency { get; set; }

        public RepetitionType Recurrence { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime NextDueDate { get; set; }

        public DateTime? NextDueDate2 { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? LastPosted { get; set; }

        public int? Times { get; set; }

        public int? RemainingTimes { get; set; }

        public void Reschedule(DateTime nextDueDate)
        {
            NextDueDate = nextDueDate;
        }

        ISAPIPeriodicSchedule ICloneable<ISAPIPeriodicSchedule>.Clone()
        {
            return CloneAs<ISAPIPeriodicSchedule>();
        }
    }
}
