/*
 * Groups an activity's month registers for one year. Registers hands them out sorted by Position
 * rather than in stored order, and IsNew is true while RecordID is zero.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity's history for a financial year: twelve monthly registers in the order of the year.
    /// </summary>
    public class TimeBillingTaskRegisters : EntityBase, ISAPITimeBillingTaskRegisters
    {
        public int TimeBillingTaskId { get; set; }

        public int Year { get; set; }

        public List<TimeBillingTaskRegister> MonthRegisters { get; set; } = new List<TimeBillingTaskRegister>();

        [NotMapped]
        public bool IsNew => RecordID == 0;

        /// <summary>
        /// ToList takes a sorted snapshot, so changes made to MonthRegisters after a read do not
        /// show in it.
        /// </summary>
        [NotMapped]
        public IEnumerable<ITimeBillingTaskRegister> Registers => MonthRegisters.OrderBy(r => r.Position).ToList();

        public ISAPITimeBillingTaskRegisters Clone()
        {
            return CloneAs<ISAPITimeBillingTaskRegisters>();
        }
    }
}
