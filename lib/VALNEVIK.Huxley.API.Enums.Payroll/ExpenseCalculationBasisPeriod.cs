namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The period an expense payroll category's fixed amount is for.
    /// </summary>
    public enum ExpenseCalculationBasisPeriod
    {
        PerPayPeriod = 0,
        PerMonth,
        PerYear,
    }
}
