namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The hours of one timesheet entry that a pay pays.
    /// </summary>
    public interface ITimeSheetEntryTransactionLine : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int Id { get; }

        int TimeSheetEntryId { get; set; }

        decimal HoursPaid { get; set; }
    }
}
