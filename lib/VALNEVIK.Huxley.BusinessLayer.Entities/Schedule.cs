using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A schedule and the ids of the actions it runs; the kinds of schedule derive from it (a table each).
    /// </summary>
    public class Schedule : EntityBase, ISAPISchedule
    {
        public string Name { get; set; }

        public List<int> Actions { get; set; } = new List<int>();

        IList<int> ISchedule.Actions => Actions;

        /// <summary>
        /// The links from this schedule to its actions, kept in step with Actions when the schedule is saved.
        /// </summary>
        public List<ScheduleAction> ScheduleActions { get; set; } = new List<ScheduleAction>();

        public ISAPISchedule Clone()
        {
            return CloneAs<ISAPISchedule>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (Schedule)base.Duplicate();
            copy.Actions = new List<int>(Actions);
            copy.ScheduleActions = new List<ScheduleAction>();
            return copy;
        }
    }
}
