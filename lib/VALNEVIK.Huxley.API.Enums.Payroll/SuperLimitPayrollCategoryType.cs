namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category a superannuation limit is a percentage of.
    /// </summary>
    public enum SuperLimitPayrollCategoryType
    {
        PayrollCategory = 0,
    }
}
