namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category a wages category is exempt from.
    /// </summary>
    public enum WagesExemptPayrollCategoryType
    {
        Tax = 0,
        Deduction,
    }
}
