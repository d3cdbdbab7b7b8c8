/*
 * Builds helper records for pay runs and reads pay runs and employee pay events through the data
 * session cast to the data context. The GetNew methods return new objects that are not added to
 * any set. The reads materialise their results. GetItemById loads a run with its timesheet
 * selections and its employee filter, together with the filter's custom list values and
 * classifications.
 */
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// PayRun
    /// </summary>
    public class PayRunRepository : RepositoryBase<PayRun, ISAPIPayRun>, IPayRunRepository
    {
        public IPayRunTimesheetSelection GetNewTimesheetSelectionLine(int employeeId, DateTime startDate, bool selected)
        {
            // Sets only the three given fields.
            return new PayRunTimesheetSelection { EmployeeId = employeeId, StartDate = startDate, Selected = selected };
        }

        public IProcessPayrollEmployeeFilter GetNewProcessPayrollEmployeeFilter()
        {
            return new ProcessPayrollEmployeeFilter();
        }

        public IPayRunCustomListValue GetNewPayRunCustomListValue()
        {
            return new PayRunCustomListValue();
        }

        public IPayRunEmployeeClassification GetNewPayRunEmployeeClassification()
        {
            return new PayRunEmployeeClassification();
        }

        /// <summary>
        /// The pay runs for the employee alone, or with a timesheet line of the employee.
        /// </summary>
        public IEnumerable<IPayRun> GetPayRunsByEmployee(IDataSession ds, int employeeId)
        {
            // A run matches if it is for the employee or has a timesheet selection for them, and
            // its selections are loaded with it.
            return Table(ds).Include(p => p.TimesheetSelections)
                .Where(p => p.EmployeeId == employeeId || p.TimesheetSelections.Any(l => l.EmployeeId == employeeId))
                .ToList();
        }

        public IEnumerable<IEmployeePayEvent> GetUnsentPayEvents(IDataSession ds)
        {
            // Returns every pay event not yet sent, whatever pay or run it belongs to.
            return ((HuxleyDataContext)ds).GetTable<EmployeePayEvent>().Where(e => !e.IsSent).ToList();
        }

        public IEnumerable<IEmployeePayEvent> GetEmployeePayEventsByPaymentEventId(IDataSession ds, int employeePaymentEventId)
        {
            return ((HuxleyDataContext)ds).GetTable<EmployeePayEvent>().Where(e => e.EmployeePaymentEventId == employeePaymentEventId).ToList();
        }

        public override ISAPIPayRun GetItemById(IUnitOfWork uow, int id)
        {
            // The filter is included twice so that each ThenInclude can follow a different
            // collection on it. An unknown id gives null.
            return Table(uow)
                .Include(p => p.TimesheetSelections)
                .Include(p => p.ProcessPayrollEmployeeFilter).ThenInclude(f => f.PayRunCustomListValues)
                .Include(p => p.ProcessPayrollEmployeeFilter).ThenInclude(f => f.PayRunEmployeeClassifications)
                .FirstOrDefault(p => p.RecordID == id);
        }
    }
}
