namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category an entitlement accrues from.
    /// </summary>
    public enum EntitlementCalculationBasisPayrollCategoryType
    {
        Wage = 0,
        HourlyGroup,
    }
}
