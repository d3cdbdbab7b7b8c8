namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A standard pay line with an amount, which may be allocated to a job.
    /// </summary>
    public interface IEmployeePayrollDetailsFinancialLine : IEmployeePayrollDetailsLineBase
    {
        decimal Amount { get; set; }

        int? JobId { get; set; }
    }
}
