/*
 * Manages timesheet entries: it fetches an employee's entries in a date range, answers reference
 * checks against employees, payroll categories and customers, clears job links and controls
 * deletion. Deletion is refused for an entry still referenced by an employee payment event.
 * DeleteItems tries every id in turn, gathers the validation results each attempt returns or
 * throws, and raises one validation exception after the loop if any were gathered. Most methods
 * that take a session cast it to a unit of work, and one overload opens its own.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.General;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledType(typeof(ITimesheetEntryService))]
    [EndpointContract(typeof(IIntTimesheetEntryService))]
    public class TimesheetEntryService : BusinessObjectService<ITimesheetEntry, ISAPITimesheetEntry>, ISAPITimesheetEntryService
    {
        public TimesheetEntryService(ICompanyFile cf)
            : base(cf)
        {
        }

        #region Public Methods

        public IEnumerable<ITimesheetEntry> GetItemsByDateRange(IDataSession session, int employeeId, DateTime from, DateTime to)
        {
            return TimeSheetEntryRepository.GetItemsByDateRange((IUnitOfWork)session, employeeId, from, to);
        }

        #endregion

        #region Support code

        /// <summary>
        /// Casts the base Repository, so the registered repository must implement
        /// ITimesheetEntryRepository.
        /// </summary>
        private ITimesheetEntryRepository TimeSheetEntryRepository
        {
            get { return (ITimesheetEntryRepository)Repository; }
        }
        #endregion

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ITimesheetEntry itemToDelete)
        {
            List<IValidationResult> validationResults = new List<IValidationResult>();
            
            // A reference from any employee payment event yields a single error-severity result;
            // otherwise the returned list is empty.
            if (IsReferencedByEmployeePaymentEvent(ds, itemToDelete))
            {
                validationResults.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult() { BusinessObject = itemToDelete, Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.UnableToDeleteTimesheetEntryReferenceExistsEmployeePaymentEvent, Severity = Severity.Error });
            }
            
            return validationResults;
        }

        public override bool DeleteItems(IEnumerable<int> items)
        {
            var validationResults = new List<IValidationResult>();
            // Every id is attempted even after a failure, so results from all items are reported
            // together, and an empty input returns true.
            foreach (var i in items)
            {
                try
                {
                    IEnumerable<IValidationResult> results;
                    DeleteItem(i, out results);

                    if (results.Any())
                        validationResults.AddRange(results);
                }
                catch (HuxleyValidationException ex)
                {
                    // A validation exception from one item is folded into the list instead of
                    // ending the loop, while other exception types propagate at once.
                    validationResults.AddRange(ex.ValidationResults);
                }
            }

            //if one or more results are grave, we should throw an exception because some deletions failed.
            if (validationResults.Any())
                throw new HuxleyValidationException(validationResults);

            // Reached only when no item produced a result of any severity.
            return true;
        }

        public bool HasReferenceToEmployee(IDataSession session, int cardId)
        {
            return this.TimeSheetEntryRepository.HasReferenceToEmployee(session, cardId);
        }

        public bool HasReferenceToPayrollCategoryForEmployee(IDataSession ds, int cardId, int hourlyWagesPayrollCategoryId)
        {
            return this.TimeSheetEntryRepository.HasReferenceToPayrollCategoryForEmployee((IUnitOfWork)ds, cardId, hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToPayrollCategoryForEmployee(int cardId, int hourlyWagesPayrollCategoryId)
        {
            // Opens and disposes its own unit of work for callers that have no session.
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return this.TimeSheetEntryRepository.HasReferenceToPayrollCategoryForEmployee(uow, cardId, hourlyWagesPayrollCategoryId);
            }
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId)
        {
            return this.TimeSheetEntryRepository.HasReferenceToHourlyWagesPayrollCategory((IUnitOfWork)ds, hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToCustomer(IDataSession ds, int customerId)
        {
            return this.TimeSheetEntryRepository.HasReferenceToCustomer((IUnitOfWork)ds, customerId);
        }

        public void RemoveJobReferences(IDataSession ds, int jobId)
        {
            var jobItems = this.TimeSheetEntryRepository.GetTimesheetEntriesWithReferenceToJob((IUnitOfWork)ds, jobId);

            // An empty result means there is nothing to update.
            if (jobItems.IsEmpty())
            {
                return;
            }

            foreach (var jobItem in jobItems)
            {
                // Each linked entry loses its job and is written back one at a time in the
                // caller's unit of work.
                jobItem.JobId = null;
                ((IRepository<ISAPITimesheetEntry>)this.TimeSheetEntryRepository).Update((IUnitOfWork)ds, jobItem);
            }
        }

        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, ITimesheetEntry entity)
        {
            // The check is handed to the employee payment event service by entry id.
            return ((ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile))
                .HasReferenceToTimeSheetEntry(ds, entity.Id);
        }
    }
}
