/*
 * Extends the timesheet entry contract with reference checks against employees, customers and
 * payroll categories, and a date-range lookup of one employee's entries. It also adds a removal of
 * references to a job. All of these run in the caller's data session.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the TimesheetEntry service.
    /// </summary>
    public interface ISAPITimesheetEntryService : IIntTimesheetEntryService, ISAPIBusinessObjectService<ITimesheetEntry>
    {
        /// <summary>
        /// Checks a pair of ids together: one employee and one payroll category.
        /// </summary>
        bool HasReferenceToPayrollCategoryForEmployee(IDataSession ds, int employeeId, int payrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        /// <summary>
        /// Scoped to one employee id and bounded by the from and to dates.
        /// </summary>
        IEnumerable<ITimesheetEntry> GetItemsByDateRange(IDataSession session, int employeeId, DateTime from, DateTime to);

        bool HasReferenceToEmployee(IDataSession session, int cardId);

        bool HasReferenceToCustomer(IDataSession ds, int customerId);

        void RemoveJobReferences(IDataSession ds, int jobId);
    }
}
