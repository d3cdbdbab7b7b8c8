namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How an employer expense is worked out.
    /// </summary>
    public enum ExpenseCalculationBasis
    {
        UserDefined = 0,
        FixedAmountPerPayPeriod,
        PercentageOfThisTypeOfWages,
    }
}
