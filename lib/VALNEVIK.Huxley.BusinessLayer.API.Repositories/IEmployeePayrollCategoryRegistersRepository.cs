using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public interface IEmployeePayrollCategoryRegistersRepository : IRepository<ISAPIEmployeePayrollCategoryRegisters>
    {
    }
}
