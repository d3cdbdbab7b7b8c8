/*
 * Declares the service for superannuation payment events, with factories for an event line and a
 * reversal and a generator for the next event id.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PaySuperannuationEvent
    /// </summary>
    public interface IPaySuperannuationEventService : IBusinessObjectService<IPaySuperannuationEvent>
    {
        IPaySuperannuationEventLine GetNewLine(IEmployeePaymentEvent employeePaymentEvent, IEmployeePaymentEventFinancialLine employeePaymentEventFinancialLine);

        IPaySuperannuationEvent GetReversal(IPaySuperannuationEvent originalEvent);

        string GetNextPaySuperannuationEventId();
    }
}
