/*
 * Declares the pay-template repository contract, shaped like the payment event repository. It
 * offers the same set of line, job-allocation, time-allocation and payment-allocation factories,
 * using template types, and looks up templates by pay run, timesheet ids or activity slip ids. Its
 * reference checks cover employees, payroll categories, timesheet entries, jobs, categories and
 * activity slips; apart from the category check, they take an IDataSession.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public interface IEmployeePaymentTemplateRepository : IRepository<ISAPIEmployeePaymentTemplate>
    {
        IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByPayRun(IUnitOfWork uow, int payRunId);

        /// <summary>
        /// Takes the full set of active template ids as one array, in a unit of work.
        /// </summary>
        void UpdateActiveEmployeePaymentTemplates(IUnitOfWork uow, int[] activeTemplateIds);

        IEmployeePaymentTemplateLine GetNewLine();

        IEmployeePaymentTemplateTaxLine GetNewTaxLine();

        IEmployeePaymentTemplateEntitlementLine GetNewEntitlementLine();

        IEmployeePaymentTemplateDeductionLine GetNewDeductionLine();

        IEmployeePaymentTemplateExpenseLine GetNewExpenseLine();

        IEmployeePaymentTemplateHourlyWagesLine GetNewHourlyWagesLine();

        IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePaymentTemplateSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        IEmployeePaymentTemplateFinancialLineJobAllocation GetNewEmployeePaymentTemplateLineJobAllocation(int jobId, decimal amount);

        /// <summary>
        /// Has the same signature and return type as GetNewPayRunTimeAllocationData on the payment
        /// event repository, so template and event time allocations share one shape.
        /// </summary>
        IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId, decimal hoursPaid);

        IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation();

        IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails);

        /// <summary>
        /// Both lookups take a collection of source ids, so templates for many timesheets or
        /// activity slips come back from one call.
        /// </summary>
        IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByTimesheetIds(IUnitOfWork uow, IEnumerable<int> timesheetIds);

        IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByActivitySlipIds(IUnitOfWork uow, IEnumerable<int> activitySlipIds);

        bool HasReferenceToEmployee(IDataSession session, int cardId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId);

        bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId);

        bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        /// <summary>
        /// This tax payroll category check exists here but not on the payment event repository.
        /// </summary>
        bool HasReferenceToTaxPayrollCategory(IDataSession session, int taxPayrollCategoryId);

        bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId);

        bool HasReferenceToJob(IDataSession session, int jobId);

        bool HasReferenceToCategoryId(IUnitOfWork uow, int categoryId);

        /// <summary>
        /// Activity slips can be checked against templates; the event repository offers timesheet
        /// entry checks only.
        /// </summary>
        bool HasReferenceToActivitySlip(IDataSession session, int activitySlipId);
    }
}
