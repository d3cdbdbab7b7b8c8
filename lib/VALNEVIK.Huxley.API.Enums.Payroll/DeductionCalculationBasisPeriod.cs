namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The period a fixed deduction amount applies to.
    /// </summary>
    public enum DeductionCalculationBasisPeriod
    {
        PerPayPeriod = 0,
        PerMonth,
        PerYear,
    }
}
