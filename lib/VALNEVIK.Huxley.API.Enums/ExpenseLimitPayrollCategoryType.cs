using VALNEVIK.Huxley.API.Enums;
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category an employer expense limit is a percentage of.
    /// </summary>
    public enum ExpenseLimitPayrollCategoryType
    {
        Wage = 0,
        WagesGroup,
    }
}
