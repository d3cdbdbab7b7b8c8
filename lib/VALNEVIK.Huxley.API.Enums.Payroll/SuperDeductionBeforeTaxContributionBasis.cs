namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How a before-tax superannuation deduction is contributed.
    /// </summary>
    public enum SuperDeductionBeforeTaxContributionBasis
    {
        FixedAmountEachPayPeriod = 0,
        PercentageOfGross,
    }
}
