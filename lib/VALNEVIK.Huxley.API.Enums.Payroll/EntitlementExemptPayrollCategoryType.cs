namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category an entitlement exempts.
    /// </summary>
    public enum EntitlementExemptPayrollCategoryType
    {
        Wage = 0,
        HourlyWagesCategory = 0,
    }
}
