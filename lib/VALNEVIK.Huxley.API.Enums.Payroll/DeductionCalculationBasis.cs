namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How a deduction's amount is worked out.
    /// </summary>
    public enum DeductionCalculationBasis
    {
        NoCalculation = 0,
        FixedAmountPerPayPeriod,
        PercentageOfThisTypeOfWages,
    }
}
