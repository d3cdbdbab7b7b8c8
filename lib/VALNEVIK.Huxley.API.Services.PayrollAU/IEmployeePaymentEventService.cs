/*
 * Creates employee payment events from a payment template, along with new lines of each pay kind,
 * job allocations and payment allocations. It can also preview the journal transactions an event
 * would produce, build a reversal of an existing event, and give the next event id for an account.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// Pays employees.
    /// </summary>
    public interface IEmployeePaymentEventService : IBusinessObjectService<IEmployeePaymentEvent>
    {
        IEmployeePaymentEvent GetNewItem(IEmployeePaymentTemplate employeePaymentTemplate);

        IEmployeePaymentEventLine GetNewLine();

        IEmployeePaymentEventTaxLine GetNewTaxLine();

        IEmployeePaymentEventEntitlementLine GetNewEntitlementLine();

        IEmployeePaymentEventDeductionLine GetNewDeductionLine();

        IEmployeePaymentEventExpenseLine GetNewExpenseLine();

        IEmployeePaymentEventHourlyWagesLine GetNewHourlyWagesLine();

        IEmployeePaymentEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePaymentEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        /// <summary>
        /// Takes a job id and the amount for that job, so the line's amount can be spread over
        /// several jobs.
        /// </summary>
        IEmployeePaymentEventFinancialLineJobAllocation GetNewEmployeePaymentEventLineJobAllocation(int jobId, decimal amount);

        IEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation();

        IEnumerable<IJournalTransaction> PreviewEvent(IEmployeePaymentEvent item);

        IEmployeePaymentEvent GetReversal(IEmployeePaymentEvent originalEvent);

        /// <summary>
        /// Returns the id as a string rather than a number, and picks it by account id.
        /// </summary>
        string GetNextEventId(int accountId);
    }
}
