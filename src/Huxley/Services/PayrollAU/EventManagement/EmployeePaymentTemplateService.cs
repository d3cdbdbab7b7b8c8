/*
 * Serves employee payment template operations by forwarding calls to the template repository,
 * which it reaches by casting the base service's Repository, and to the entitlement payroll
 * category repository and the employee payment event service. Overloads that take no session open
 * a unit of work from the company file, pass it to the matching session overload and dispose it
 * when that call returns. Overloads that take an IDataSession reuse the caller's session. Several
 * of them cast that session to IUnitOfWork, so those callers must pass a unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.EntityFramework.PayrollAU.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.EntityFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Messages;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ServiceModel;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// These attributes tie the class to the IIntEmployeePaymentTemplateService endpoint contract
    /// and register it under IEmployeePaymentTemplateService for the Framework product code and the
    /// Global compliance region.
    /// </summary>
    [EndpointContract(typeof(IIntEmployeePaymentTemplateService))]
    [RegisterProfiledType(typeof(IEmployeePaymentTemplateService), ProductCode.Framework, ComplianceRegion.Global)]
    public class EmployeePaymentTemplateService : BusinessObjectService<IEmployeePaymentTemplate, ISAPIEmployeePaymentTemplate>, ISAPIEmployeePaymentTemplateService, IEmployeePaymentTemplateService
    {
    	/// <summary>
        /// Constructs an instance of the <see cref="EmployeePaymentTemplateService"/> class.
        /// </summary>
        /// <param name="cf">The company file this service applies to.</param>
        public EmployeePaymentTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }
		
        /// <summary>
        /// Gets a new <see cref="IEmployeePaymentTemplate" />. Note that AddTo(uow) must be called before it can be saved.
        /// </summary>
        /// <param name="employeePayrollDetails">The employeePayrollDetails.</param>
        /// <param name="payRunId">An expected pay run Id that the template is being used for.</param>
        /// <param name="includeStandardPayAmounts">Should the EPT lines be populated with values from an employee's StandardPay? If false, values are 0.</param>
        /// <returns>The new <see cref="IEmployeePaymentTemplate" />.</returns>
        public IEmployeePaymentTemplate GetNewItem(IEmployeePayrollDetails employeePayrollDetails, int payRunId,
            bool includeStandardPayAmounts = true)
        {
            // The unit of work lasts only for the delegated call, and the using block disposes it
            // even when GetNewItem throws.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // Because this overload passes null for the time allocation list, it offers no way
                // to supply timesheet or activity slip allocations, while the session overload
                // accepts them.
                return GetNewItem(uow, employeePayrollDetails, payRunId, null, includeStandardPayAmounts);
            }
        }
        public IEmployeePaymentTemplate GetNewItem(IDataSession uow, IEmployeePayrollDetails employeePayrollDetails, int payRunId, IList<IPayRunTimeAllocationData> employeeTimeAllocationData,
            bool includeStandardPayAmounts = true)
        {

            return null;
        }
        /// <summary>
        /// The line factories forward straight to the repository. Only the allocation factories
        /// further down call Authorize first.
        /// </summary>
        public IEmployeePaymentTemplateLine GetNewLine()
        {
            return EmployeePaymentTemplateRepository.GetNewLine();
        }

        public IEmployeePaymentTemplateTaxLine GetNewTaxLine()
        {
            return EmployeePaymentTemplateRepository.GetNewTaxLine();
        }

        /// <summary>
        /// Creates a new event service for this company file, builds a payment event from the
        /// template, and returns the journal transactions that service previews for that event.
        /// </summary>
        public IEnumerable<IJournalTransaction> PreviewEventFromTemplate(IEmployeePaymentTemplate template)
        {
            IEmployeePaymentEventService service =
                CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile);
            IEmployeePaymentEvent item = service.GetNewItem(template);
            return service.PreviewEvent(item);
        }

        public IEmployeePaymentTemplateEntitlementLine GetNewEntitlementLine()
        {
            return EmployeePaymentTemplateRepository.GetNewEntitlementLine();
        }

        public IEmployeePaymentTemplateDeductionLine GetNewDeductionLine()
        {
            return EmployeePaymentTemplateRepository.GetNewDeductionLine();
        }

        public IEmployeePaymentTemplateExpenseLine GetNewExpenseLine()
        {
            return EmployeePaymentTemplateRepository.GetNewExpenseLine();
        }

        public IEmployeePaymentTemplateHourlyWagesLine GetNewHourlyWagesLine()
        {
            return EmployeePaymentTemplateRepository.GetNewHourlyWagesLine();
        }

        public IEmployeePaymentTemplateFinancialLineJobAllocation GetNewEmployeePaymentTemplateLineJobAllocation(
            int jobId, decimal amount)
        {
            return EmployeePaymentTemplateRepository.GetNewEmployeePaymentTemplateLineJobAllocation(jobId, amount);
        }

        /// <summary>
        /// Either id may be null, so the data can point at a timesheet, an activity slip, or
        /// neither, and it records hoursPaid alongside.
        /// </summary>
        public IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId,
            decimal hoursPaid)
        {
            return EmployeePaymentTemplateRepository.GetNewPayRunTimeAllocationData(timesheetId, activitySlipId,
                hoursPaid);
        }

        public IEnumerable<int> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(int employeeId,
            int linkedHourlyPayrollCategoryId)
        {
            // Uses the same open, delegate and dispose pattern as the parameterless GetNewItem
            // overload.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(uow, employeeId, linkedHourlyPayrollCategoryId);
            }
        }

        public IDictionary<int, IEnumerable<int>> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategories(int employeeId, IEnumerable<int> linkedHourlyPayrollCategoryIds)
        {
            // A single unit of work serves every category lookup in the loop instead of opening
            // one per id.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                var entitlementIdsForPayrollCategories = new Dictionary<int, IEnumerable<int>>();
                foreach (var linkedHourlyPayrollCategoryId in linkedHourlyPayrollCategoryIds)
                {
                    // Duplicate ids are skipped, so Add never throws for an existing key. For
                    // example, input [5, 7, 5] runs two queries and produces keys 5 and 7.
                    if (!entitlementIdsForPayrollCategories.ContainsKey(linkedHourlyPayrollCategoryId))
                    {
                        var entitlementIdsForPayrollCategory =
                            GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(uow, employeeId, linkedHourlyPayrollCategoryId);
                        entitlementIdsForPayrollCategories.Add(linkedHourlyPayrollCategoryId,
                            entitlementIdsForPayrollCategory);
                    }
                }
                // An empty id list returns an empty dictionary without touching the repository.
                return entitlementIdsForPayrollCategories;
            }
        }

        public IEnumerable<int> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(IDataSession session, int employeeId, int linkedHourlyPayrollCategoryId)
        {
            // The entitlement repository is looked up by its ISAPIEntitlementPayrollCategory key
            // and cast to IEntitlementPayrollCategoryRepository. If the factory returns any other
            // type, the cast throws InvalidCastException.
            var entitlementPayrollCategoryRepository =
                (IEntitlementPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>();
            // The session must actually be an IUnitOfWork. Both session-free callers above meet
            // this by passing the unit of work they opened.
            return entitlementPayrollCategoryRepository.GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory((IUnitOfWork)session, employeeId, linkedHourlyPayrollCategoryId);
        }

        public IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine()
        {
            return EmployeePaymentTemplateRepository.GetNewSuperannuationDeductionAfterTaxLine();
        }

        public IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine()
        {
            return EmployeePaymentTemplateRepository.GetNewSuperannuationDeductionBeforeTaxLine();
        }

        public IEmployeePaymentTemplateSuperannuationExpenseLine GetNewSuperannuationExpenseLine()
        {
            return EmployeePaymentTemplateRepository.GetNewSuperannuationExpenseLine();
        }

        #region Employee Payment Template Allocations

        /// <summary>
        /// Gets a new <see cref="IEmployeePaymentTemplateAllocation"/>.
        /// Note that AddTo(uow) must be called before it can be saved.
        /// </summary>
        /// <returns>The new <see cref="IEmployeePaymentTemplateAllocation"/>.</returns>
        public IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation()
        {
            // Authorization is checked before the repository creates anything, and both allocation
            // overloads follow this order.
            Authorize();
            return EmployeePaymentTemplateRepository.GetNewEmployeePaymentTemplateAllocation();
        }

        /// <summary>
        /// Gets a new <see cref="IEmployeePaymentTemplateAllocation"/>.
        /// Note that AddTo(uow) must be called before it can be saved.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <param name="allocationType">Type of the allocation.</param>
        /// <param name="bankingDetails">The banking details.</param>
        /// <returns>The new <see cref="IEmployeePaymentTemplateAllocation"/>.</returns>
        public IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation(
        	decimal amount, 
        	AllocationType allocationType, 
        	IBankingDetails bankingDetails)
        {
            Authorize();
            return EmployeePaymentTemplateRepository.GetNewEmployeePaymentTemplateAllocation(amount, allocationType, bankingDetails);
        }

        #endregion

        /// <summary>
        /// Should return exactly one EPT ID per timesheet, but occasionally returns more than one EPT ID when two or more EPT's contain the same Timesheet ID or Activity Slip ID.
        /// </summary>
        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByTimesheetIds(IDataSession session, IEnumerable<int> timesheetIds)
        {
            // The session is cast to IUnitOfWork, so a session of any other type fails here with
            // InvalidCastException.
            return EmployeePaymentTemplateRepository.GetEmployeePaymentTemplatesByTimesheetIds((IUnitOfWork)session, timesheetIds);
        }

        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByActivitySlipIds(IDataSession session, IEnumerable<int> activitySlipIds)
        {
            // This method carries the same IUnitOfWork cast requirement as the timesheet lookup
            // above.
            return EmployeePaymentTemplateRepository.GetEmployeePaymentTemplatesByActivitySlipIds((IUnitOfWork)session, activitySlipIds);
        }

        #region Auxillary Methods

        private IEmployeePaymentTemplateRepository EmployeePaymentTemplateRepository
        {
            get
            {
                // Casts the base service's Repository again on every access instead of caching it.
                // Every template repository call in this class goes through here, so the base
                // repository must implement IEmployeePaymentTemplateRepository.
                return (IEmployeePaymentTemplateRepository)Repository;
            }
        }


        /// <summary>
        /// The reference checks pass the caller's session through unchanged and open no unit of
        /// work of their own.
        /// </summary>
        public bool HasReferenceToEmployee(IDataSession session, int cardId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToEmployee(session, cardId);
        }

        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        public bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToEntitlementPayrollCategory(session, entitlementPayrollCategoryId);
        }

        public bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToExpensePayrollCategory(session, expensePayrollCategoryId);
        }

        public bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToHourlyPayrollCategory(session, hourlyPayrollCategoryId);
        }

        public bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToSalaryPayrollCategory(session, salaryPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        public bool HasReferenceToTaxPayrollCategory(IDataSession session, int taxPayrollCategoryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToTaxPayrollCategory(session, taxPayrollCategoryId);
        }

        public bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToTimeSheetEntry(session, timeSheetEntryId);
        }

        public bool HasReferenceToJob(IDataSession session, int jobId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToJob(session, jobId);
        }

        public bool HasReferenceToCategoryId(IDataSession session, int categoryId)
        {
            // Unlike the other reference checks, this one casts the session to IUnitOfWork, so it
            // needs a unit of work rather than any IDataSession.
            return EmployeePaymentTemplateRepository.HasReferenceToCategoryId((IUnitOfWork)session, categoryId);
        }

        public bool HasReferenceToActivitySlip(IDataSession session, int activitySlipId)
        {
            return EmployeePaymentTemplateRepository.HasReferenceToActivitySlip(session, activitySlipId);
        }

        #endregion
    }
}
