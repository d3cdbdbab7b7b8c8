namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The hours of a timesheet or an activity slip that a pay pays.</summary>
    public interface IPayRunTimeAllocationData
    {
        int? TimeSheetId { get; set; }

        int? ActivitySlipId { get; set; }

        decimal HoursPaid { get; set; }
    }
}
