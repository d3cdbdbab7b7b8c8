using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePaymentSummary
    /// </summary>
    public interface IEmployeePaymentSummaryRepository : IRepository<ISAPIEmployeePaymentSummary>
    {
        IEnumerable<ISAPIEmployeePaymentSummary> GetEmployeePaymentSummariesByPayrollDetails(IUnitOfWork uow, int employeePayrollDetailsId);
    }
}
