namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category a deduction limit is a percentage of.
    /// </summary>
    public enum DeductionLimitPayrollCategoryType
    {
        Wage = 0,
        HourlyGroup = 1,
        WagesGroup = 2,
    }
}
