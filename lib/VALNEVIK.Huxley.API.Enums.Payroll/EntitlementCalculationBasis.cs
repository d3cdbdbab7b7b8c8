namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// How an entitlement accrues.
    /// </summary>
    public enum EntitlementCalculationBasis
    {
        UserDefined = 0,
        PercentageOfThisTypeOfLineHours,
        FixedHoursPerPayPeriod,
        WithdrawalAmount,
    }
}
