namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How a superannuation category's amount is worked out.
    /// </summary>
    public enum SuperannuationCalculationBasis
    {
        PayrollCategory = 0,
        Percentage = 0,
        FixedAmount = 1,
        UserDefined = 2,
        OrdinaryTimeEarnings = 3,
        StandardGross = 4,
        Salary = 5,
    }
}
