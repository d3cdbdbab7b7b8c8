using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category that a expense category may list, with its name.
    /// </summary>
    public class ExpenseExemptPayrollCategorySummaryVO : PayrollCategorySummaryVO<ExpenseExemptPayrollCategoryType>, IExpenseExemptPayrollCategorySummary
    {
    }
}
