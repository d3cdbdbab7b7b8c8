namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The period a payroll category limit applies to.
    /// </summary>
    public enum PayrollLimitBasisPeriod
    {
        PerPayPeriod = 0,
        PerMonth,
        PerYear,
    }
}
