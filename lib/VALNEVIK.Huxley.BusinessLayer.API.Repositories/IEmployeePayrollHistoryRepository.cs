using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePayrollHistory
    /// </summary>
    public interface IEmployeePayrollHistoryRepository : IRepository<ISAPIEmployeePayrollHistory>
    {
    }
}
