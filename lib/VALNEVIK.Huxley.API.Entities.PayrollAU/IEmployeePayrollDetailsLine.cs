namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A salary wages line of the standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailsLine : IEmployeePayrollDetailsFinancialLine
    {
        int SalaryWagesPayrollCategoryId { get; set; }
    }
}
