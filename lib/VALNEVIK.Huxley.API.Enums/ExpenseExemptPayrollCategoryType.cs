using VALNEVIK.Huxley.API.Enums;
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category an employer expense exempts.
    /// </summary>
    public enum ExpenseExemptPayrollCategoryType
    {
        Wage = 0,
        WageCategory = 0,
    }
}
