using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that schedules run (the table of every kind of action).
    /// </summary>
    public class Action : EntityBase, ISAPIAction
    {
        /// <summary>
        /// The links of the schedules that run this action.
        /// </summary>
        [ForeignKey(nameof(Entities.ScheduleAction.ActionId))]
        public List<ScheduleAction> ScheduleAction { get; set; } = new List<ScheduleAction>();

        public ISAPIAction Clone()
        {
            return CloneAs<ISAPIAction>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (Action)base.Duplicate();
            copy.ScheduleAction = new List<ScheduleAction>();
            return copy;
        }
    }
}
