/*
 * Serves employee payroll history records for one company file, using the shared business object
 * service base for storage and lookups. Beyond the base behaviour it only builds blank objects: an
 * empty history index value object, and a new history entity for a given employee, payroll year
 * and period.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Core;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(IEmployeePayrollHistoryService))]
    [EndpointContract(typeof(IIntEmployeePayrollHistoryService))]
    public class EmployeePayrollHistoryService : BusinessObjectService<IEmployeePayrollHistory, ISAPIEmployeePayrollHistory>, ISAPIEmployeePayrollHistoryService
    {
        public EmployeePayrollHistoryService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Typed view of the base Repository; the cast throws if the base holds a repository of
        /// another type.
        /// </summary>
        private IEmployeePayrollHistoryRepository EmployeePayrollHistoryRepository => (IEmployeePayrollHistoryRepository)this.Repository;

        public IEmployeePayrollHistoryIndex GetNewEmployeePayrollHistoryIndex()
        {
            return new EmployeePayrollHistoryIndexVO(); 
        }
        public IEmployeePayrollHistory GetNewItem(int payrollYear, int payrollPeriod, int employeeId)
        {
            // The entity constructor takes the employee id first, so the arguments are reordered
            // from this method's year, period, employee order.
            return new VALNEVIK.Huxley.BusinessLayer.Entities.EmployeePayrollHistory(employeeId, payrollYear, payrollPeriod);
        }
    }
}
