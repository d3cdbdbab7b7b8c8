/*
 * Declares the timesheet entry repository: entries by employee and date range, reference checks
 * against employees, customers and hourly wages categories, and the entries that refer to a job.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntryRepository : IRepository<ISAPITimesheetEntry>
    {
        IEnumerable<ITimesheetEntry> GetItemsByDateRange(IUnitOfWork uow, int employeeId, DateTime from, DateTime to);

        /// <summary>
        /// This is the only member here that takes a data session; the others take a unit of work.
        /// </summary>
        bool HasReferenceToEmployee(IDataSession ds, int cardId);

        /// <summary>
        /// Narrows the hourly wages check below to one employee's card id.
        /// </summary>
        bool HasReferenceToPayrollCategoryForEmployee(IUnitOfWork uow, int cardId, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IUnitOfWork uow, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToCustomer(IUnitOfWork uow, int customerId);

        IEnumerable<ISAPITimesheetEntry> GetTimesheetEntriesWithReferenceToJob(IUnitOfWork uow, int jobId);
    }
}
