namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of limit on a payroll category's amount.
    /// </summary>
    public enum PayrollCategoryLimit
    {
        None = 0,
        Percentage,
        Amount,
    }
}
