namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The period a fixed superannuation amount applies to.
    /// </summary>
    public enum SuperannuationCalculationBasisPeriod
    {
        PerPayPeriod = 0,
        PerMonth,
        PerYear,
    }
}
