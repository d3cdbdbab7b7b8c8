/*
 * Queries timesheet entries: an employee's entries over a date range, a job's entries, and checks
 * whether any entry names an employee, customer or hourly wages category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public class TimesheetEntryRepository : RepositoryBase<TimesheetEntry, ISAPITimesheetEntry>, ITimesheetEntryRepository
    {
        /// <summary>
        /// The employee's entries dated from the first to the last day, both included.
        /// </summary>
        public IEnumerable<ITimesheetEntry> GetItemsByDateRange(IUnitOfWork uow, int employeeId, DateTime from, DateTime to)
        {
            // Both bounds are cut to their date part, so a to of 31 March 17:00 still takes
            // entries dated 31 March; results come back oldest first.
            return Table(uow).Where(t => t.EmployeeId == employeeId && t.Date >= from.Date && t.Date <= to.Date).OrderBy(t => t.Date).ToList();
        }

        /// <summary>
        /// The card id is compared with EmployeeId, so this asks whether any entry belongs to that
        /// employee's card.
        /// </summary>
        public bool HasReferenceToEmployee(IDataSession ds, int cardId)
        {
            return Table(ds).Any(t => t.EmployeeId == cardId);
        }

        /// <summary>
        /// True only when one entry has both the employee and the category; finding them on
        /// different entries is not enough.
        /// </summary>
        public bool HasReferenceToPayrollCategoryForEmployee(IUnitOfWork uow, int cardId, int hourlyWagesPayrollCategoryId)
        {
            return Table(uow).Any(t => t.EmployeeId == cardId && t.HourlyWagesPayrollCategoryId == hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IUnitOfWork uow, int hourlyWagesPayrollCategoryId)
        {
            return Table(uow).Any(t => t.HourlyWagesPayrollCategoryId == hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToCustomer(IUnitOfWork uow, int customerId)
        {
            return Table(uow).Any(t => t.CustomerId == customerId);
        }

        public IEnumerable<ISAPITimesheetEntry> GetTimesheetEntriesWithReferenceToJob(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Where(t => t.JobId == jobId).ToList();
        }
    }
}
