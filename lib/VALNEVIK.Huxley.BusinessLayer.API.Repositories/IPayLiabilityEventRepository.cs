/*
 * Declares the liability payment store: factories that build each kind of payment line from a set
 * of employee payment events and a payroll category, plus a reference check and a reversal-link
 * update that both take a unit of work.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of payroll liability payments.</summary>
    public interface IPayLiabilityEventRepository : IRepository<ISAPIPayLiabilityEvent>
    {
        /// <summary>
        /// The line factories take no unit of work, only the events and the category the line draws
        /// on.
        /// </summary>
        ISAPIPayLiabilityEventDeductionLine GetNewDeductionLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int deductionPayrollCategoryId);

        ISAPIPayLiabilityEventExpenseLine GetNewExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int expensePayrollCategoryId);

        /// <summary>
        /// The three superannuation factories also take a card id, which the deduction, expense and
        /// tax factories do not.
        /// </summary>
        ISAPIPayLiabilityEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        ISAPIPayLiabilityEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        ISAPIPayLiabilityEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        ISAPIPayLiabilityEventTaxLine GetNewTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int taxPayrollCategoryId);

        bool HasEventsReferenceEmployeePaymentEventId(IUnitOfWork uow, int employeePaymentEventId);

        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);
    }
}
