namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category a deduction is exempt from.
    /// </summary>
    public enum DeductionExemptPayrollCategoryType
    {
        Tax = 0,
    }
}
