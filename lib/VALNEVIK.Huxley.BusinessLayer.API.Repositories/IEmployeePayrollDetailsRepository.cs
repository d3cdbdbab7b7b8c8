using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePayrollDetails
    /// </summary>
    public interface IEmployeePayrollDetailsRepository : IRepository<ISAPIEmployeePayrollDetails>
    {
    }
}
