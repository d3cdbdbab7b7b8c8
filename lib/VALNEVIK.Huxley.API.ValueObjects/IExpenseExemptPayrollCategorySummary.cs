using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a expense category may list, with its name.
    /// </summary>
    public interface IExpenseExemptPayrollCategorySummary : IPayrollCategorySummary<ExpenseExemptPayrollCategoryType>, IExpenseExemptPayrollCategoryRef
    {
    }
}
