namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An hourly wages line of the standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailsHourlyWagesLine : IEmployeePayrollDetailsFinancialLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }

        decimal Hours { get; set; }
    }
}
