namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The period a superannuation limit applies to.
    /// </summary>
    public enum SuperLimitBasisPeriod
    {
        PerPayPeriod = 0,
        PerMonth,
        PerYear,
    }
}
