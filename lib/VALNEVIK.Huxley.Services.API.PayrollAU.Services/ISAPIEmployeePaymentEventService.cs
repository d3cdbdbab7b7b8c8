/*
 * Extends the employee payment event contract with members that mostly run inside a caller's data
 * session. They set the liability-paid state of one event line, insert events in bulk with or
 * without validation results, and build a new event from a pay run and a payment template. Others
 * check by id for references to employees, payroll categories and timesheet entries, and test
 * whether an event may be financially edited or deleted.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the employee payments.
    /// </summary>
    public interface ISAPIEmployeePaymentEventService : IIntEmployeePaymentEventService, ISAPIBusinessObjectService<IEmployeePaymentEvent>
    {
        /// <summary>
        /// Addresses one line within one event, so both the event id and the line id are needed.
        /// </summary>
        void UpdateLiabilityPaid(IDataSession uow, int eventId, int eventLineId, bool isLiabilityPaid);

        IEnumerable<IEmployeePaymentEvent> InsertItems(IDataSession ds, IEnumerable<IEmployeePaymentEvent> items);

        /// <summary>
        /// Same as the overload above, but also hands back validation results through the out
        /// parameter.
        /// </summary>
        IEnumerable<IEmployeePaymentEvent> InsertItems(IDataSession ds, IEnumerable<IEmployeePaymentEvent> items, out IEnumerable<IValidationResult> validationResults);

        IEmployeePaymentEvent GetNewItem(IDataSession ds, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        /// <summary>
        /// The only member here with no IDataSession parameter.
        /// </summary>
        IEmployeePaymentEvent GetItemById(int id);

        bool HasReferenceToEmployee(IDataSession ds, int employeeId);

        bool HasReferenceToHourlyPayrollCategory(IDataSession ds, int hourlyPayrollCategoryId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession ds, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession ds, int expensePayrollCategoryId);

        bool HasReferenceToTimeSheetEntry(IDataSession ds, int timesheetEntryId);

        /// <summary>
        /// The nullable isIncludedInBankDeposit accepts null as a third state beside true and
        /// false.
        /// </summary>
        bool EstablishIsFinanciallyEditable(IDataSession ds, IEmployeePaymentEvent evt, bool? isIncludedInBankDeposit);

        bool EstablishIsFinanciallyDeletable(IDataSession ds, IEmployeePaymentEvent evt);

        bool HasReferenceToCategoryId(IDataSession session, int categoryId);
    }
}
