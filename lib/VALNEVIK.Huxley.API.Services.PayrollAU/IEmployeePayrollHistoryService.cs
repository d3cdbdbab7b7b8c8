/*
 * Extends the generic business object service for employee payroll history with two factories, one
 * for a blank history index and one for a new history item.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePayrollHistory
    /// </summary>
    public interface IEmployeePayrollHistoryService : IBusinessObjectService<IEmployeePayrollHistory>
    {
        IEmployeePayrollHistoryIndex GetNewEmployeePayrollHistoryIndex();

        /// <summary>
        /// The new item is identified by payroll year, payroll period and employee id.
        /// </summary>
        IEmployeePayrollHistory GetNewItem(int payrollYear, int payrollPeriod, int employeeId);
    }
}
