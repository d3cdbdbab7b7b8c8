namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// How often an employee is paid.
    /// </summary>
    public enum FrequencyOfPay
    {
        Weekly = 1,
        Fortnightly = 2,
        TwentyEightDays = 3,
        Monthly = 4,
    }
}
