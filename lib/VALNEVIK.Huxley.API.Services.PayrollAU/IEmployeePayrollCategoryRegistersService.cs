using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The running totals of each employee's payroll categories.
    /// </summary>
    public interface IEmployeePayrollCategoryRegistersService : IService
    {
    }
}
