/*
 * Declares the service for events that pay payroll liabilities, with factories for each kind of
 * event line, a reversal builder and an event id generator.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>The payments of payroll liabilities.</summary>
    public interface IPayLiabilityEventService : IBusinessObjectService<IPayLiabilityEvent>
    {
        /// <summary>
        /// Each line factory takes a set of employee payment events and the id of one payroll
        /// category of the matching kind.
        /// </summary>
        IPayLiabilityEventDeductionLine GetNewDeductionLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int deductionPayrollCategoryId);

        IPayLiabilityEventExpenseLine GetNewExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int expensePayrollCategoryId);

        /// <summary>
        /// The three superannuation line factories also take a card id, which the deduction,
        /// expense and tax line factories do not.
        /// </summary>
        IPayLiabilityEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        IPayLiabilityEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        IPayLiabilityEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId);

        IPayLiabilityEventTaxLine GetNewTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int taxPayrollCategoryId);

        IPayLiabilityEvent GetReversal(IPayLiabilityEvent originalEvent);

        string GetNextEventId(int accountId);
    }
}
