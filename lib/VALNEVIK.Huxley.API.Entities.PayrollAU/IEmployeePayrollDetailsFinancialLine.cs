namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A standard pay line with an amount, which may be allocated to a job.
    /// </summary>
    public interface IEmployeePayrollDetailsFinancialLine : IEmployeePayrollDetailsSettableFinancialLine
    {
        int? JobId { get; set; }
    }
}
