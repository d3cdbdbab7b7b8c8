/*
 * Declares the pay run store: factories for timesheet selections, employee filters, custom list
 * values and classifications, and queries over pay runs and employee pay events that take an
 * IDataSession.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PayRun
    /// </summary>
    public interface IPayRunRepository : IRepository<ISAPIPayRun>
    {
        /// <summary>
        /// Unlike the other factories here, this one takes its employee id, start date and selected
        /// flag as arguments.
        /// </summary>
        IPayRunTimesheetSelection GetNewTimesheetSelectionLine(int employeeId, DateTime startDate, bool selected);

        IProcessPayrollEmployeeFilter GetNewProcessPayrollEmployeeFilter();

        IPayRunCustomListValue GetNewPayRunCustomListValue();

        IPayRunEmployeeClassification GetNewPayRunEmployeeClassification();

        IEnumerable<IPayRun> GetPayRunsByEmployee(IDataSession ds, int employeeId);

        IEnumerable<IEmployeePayEvent> GetUnsentPayEvents(IDataSession ds);

        IEnumerable<IEmployeePayEvent> GetEmployeePayEventsByPaymentEventId(IDataSession ds, int employeePaymentEventId);
    }
}
