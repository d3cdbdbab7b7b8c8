namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category that a superannuation category exempts.
    /// </summary>
    public enum SuperExemptPayrollCategoryType
    {
        Wage = 0,
        Wages = 0,
        WagesExpense = 0,
    }
}
