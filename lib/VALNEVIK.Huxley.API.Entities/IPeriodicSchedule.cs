using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A schedule that falls due again and again at its frequency.
    /// </summary>
    public interface IPeriodicSchedule : ISchedule
    {
        ScheduleFrequency Frequency { get; set; }

        RepetitionType Recurrence { get; set; }

        DateTime StartDate { get; set; }

        DateTime NextDueDate { get; set; }

        DateTime? NextDueDate2 { get; set; }

        DateTime? EndDate { get; set; }

        DateTime? LastPosted { get; }

        int? Times { get; set; }

        int? RemainingTimes { get; set; }

        /// <summary>
        /// Moves the schedule on to the given due date.
        /// </summary>
        void Reschedule(DateTime nextDueDate);
    }
}
