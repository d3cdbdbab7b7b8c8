using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The hours of one timesheet entry that a pay pays.
    /// </summary>
    public class TimeSheetEntryTransactionLine : EntityBase, ITimeSheetEntryTransactionLine
    {
        public int TimeSheetEntryTransactionId { get; set; }

        public int TimeSheetEntryId { get; set; }

        public decimal HoursPaid { get; set; }
    }
}
