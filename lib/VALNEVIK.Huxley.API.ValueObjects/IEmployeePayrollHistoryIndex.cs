using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The payroll category that an amount of an employee's payroll history belongs to.
    /// </summary>
    public interface IEmployeePayrollHistoryIndex : IPayrollCategoryRef<PayrollCategoryType>
    {
    }
}
