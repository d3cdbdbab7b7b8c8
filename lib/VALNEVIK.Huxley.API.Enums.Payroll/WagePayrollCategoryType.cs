namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How a wages payroll category pays: a salary, or by the hour.
    /// </summary>
    public enum WagePayrollCategoryType
    {
        Salary = 0,
        Hourly = 1,
        HourlyWage = 1,
        HoursBase = 1,
    }
}
