/*
 * A dated transaction with lines that pay timesheet entries' hours; the lines are read with it,
 * and Lines builds a new InterfaceList over TransactionLines on each read.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A time sheet entry transaction of the company file.
    /// </summary>
    public class TimeSheetEntryTransaction : EntityBase, ISAPITimeSheetEntryTransaction
    {
        public ISAPITimeSheetEntryTransaction Clone()
        {
            return CloneAs<ISAPITimeSheetEntryTransaction>();
        }

        public System.DateTime Date { get; set; }

        /// <summary>
        /// Starts empty rather than null, so a new transaction can take lines at once.
        /// </summary>
        [IncludeWithParent]
        public List<TimeSheetEntryTransactionLine> TransactionLines { get; set; } = new List<TimeSheetEntryTransactionLine>();

        [NotMapped]
        public IList<ITimeSheetEntryTransactionLine> Lines => new InterfaceList<ITimeSheetEntryTransactionLine, TimeSheetEntryTransactionLine>(TransactionLines);
    }
}
