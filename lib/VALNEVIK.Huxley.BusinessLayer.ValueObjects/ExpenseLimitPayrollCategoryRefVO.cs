using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that ExpenseLimitPayrollCategoryType names.
    /// </summary>
    public class ExpenseLimitPayrollCategoryRefVO : PayrollCategoryRefVO<ExpenseLimitPayrollCategoryType>, IExpenseLimitPayrollCategoryRef
    {
    }
}
