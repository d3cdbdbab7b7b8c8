using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// EmployeePaymentSummary
    /// </summary>
    public class EmployeePaymentSummaryRepository : RepositoryBase<EmployeePaymentSummary, ISAPIEmployeePaymentSummary>, IEmployeePaymentSummaryRepository
    {
        public IEnumerable<ISAPIEmployeePaymentSummary> GetEmployeePaymentSummariesByPayrollDetails(IUnitOfWork uow, int employeePayrollDetailsId)
        {
            return Table(uow).Where(s => s.EmployeePayrollDetailsId == employeePayrollDetailsId).ToList();
        }
    }
}
