namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category a deduction is calculated from.
    /// </summary>
    public enum DeductionCalculationBasisPayrollCategoryType
    {
        Wage = 0,
        HourlyGroup = 1,
        WagesGroup = 2,
    }
}
