/*
 * Declares the payment-event repository contract on top of IRepository. It has factories that
 * return fresh event, line, allocation and time-allocation objects, and void methods that clear
 * what refers to an event id, update many events or reimburse expenses. Its boolean checks ask
 * whether events point at a card, payroll category, timesheet entry, job, category or cheque
 * number. Each void method takes an IUnitOfWork, and the lookups mostly take an IDataSession.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of employee pays.</summary>
    public interface IEmployeePaymentEventRepository : IRepository<ISAPIEmployeePaymentEvent>
    {
        /// <summary>
        /// Unlike the line factories below, which take no arguments, this one takes the employee
        /// payment template the new event is for.
        /// </summary>
        ISAPIEmployeePaymentEvent GetNewItem(IEmployeePaymentTemplate employeePaymentTemplate);

        IEmployeePaymentEventLine GetNewLine();

        IEmployeePaymentEventTaxLine GetNewTaxLine();

        IEmployeePaymentEventEntitlementLine GetNewEntitlementLine();

        IEmployeePaymentEventDeductionLine GetNewDeductionLine();

        IEmployeePaymentEventExpenseLine GetNewExpenseLine();

        IEmployeePaymentEventHourlyWagesLine GetNewHourlyWagesLine();

        IEmployeePaymentEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePaymentEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        IEmployeePaymentEventFinancialLineJobAllocation GetNewEmployeePaymentEventLineJobAllocation(int jobId, decimal amount);

        /// <summary>
        /// Both source ids are nullable, so a time allocation can name a timesheet, an activity
        /// slip or neither, together with the hours paid.
        /// </summary>
        IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId, decimal hoursPaid);

        ISAPIEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation();

        /// <summary>
        /// This overload sets the amount, allocation type and banking details at once; the
        /// parameterless overload above takes none of them.
        /// </summary>
        ISAPIEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails);

        /// <summary>
        /// These five removals share one shape, a unit of work and an event id, so a caller needs
        /// only the id, not a loaded event.
        /// </summary>
        void RemoveAssociatedPayEvent(IUnitOfWork uow, int eventId);

        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);

        void RemoveTimeSheetEntryTransactionReferenceToEvent(IUnitOfWork uow, int eventId);

        void RemoveActivitySlipTransactionReferenceToEvent(IUnitOfWork uow, int eventId);

        void RemoveEmployeePaymentEventTimeAllocationForReversal(IUnitOfWork uow, int eventId);

        bool HasReferenceToEmployee(IDataSession session, int cardId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId);

        bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId);

        bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId);

        bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId);

        bool HasReferenceToCategoryId(IUnitOfWork uow, int categoryId);

        bool HasReferenceToJob(IDataSession session, int jobId);

        bool HasReferenceToChequeNumber(IUnitOfWork uow, string chequeNumber, int eventId, int accountId);

        /// <summary>
        /// Sets one DocumentAction on a whole set of event ids in a single call.
        /// </summary>
        void UpdateDocumentActionPerformed(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId, int jobId);

        void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId, int jobId);

        bool HasEvents(IUnitOfWork uow);

        IEnumerable<ISAPIEmployeePaymentEvent> GetEmployeePaymentByJobId(IDataSession session, int jobId);
    }
}
