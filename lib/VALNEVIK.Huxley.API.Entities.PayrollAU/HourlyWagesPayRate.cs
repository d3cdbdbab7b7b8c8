namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// How an hourly wages category sets its rate: a multiple of the employee's rate, or a fixed rate.
    /// </summary>
    public enum HourlyWagesPayRate
    {
        RegularRateMultiplier = 0,
        FixedRate = 1,
        User = 1,
    }
}
