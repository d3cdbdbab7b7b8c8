namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A standard pay line whose amount is entered rather than worked out.
    /// </summary>
    public interface IEmployeePayrollDetailsSettableFinancialLine : IEmployeePayrollDetailsLineBase
    {
        decimal Amount { get; set; }
    }
}
