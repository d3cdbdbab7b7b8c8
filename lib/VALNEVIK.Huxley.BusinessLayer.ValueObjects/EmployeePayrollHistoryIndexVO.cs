using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The payroll category that an amount of an employee's payroll history belongs to.
    /// </summary>
    public class EmployeePayrollHistoryIndexVO : PayrollCategoryRefVO<PayrollCategoryType>, IEmployeePayrollHistoryIndex
    {
    }
}
