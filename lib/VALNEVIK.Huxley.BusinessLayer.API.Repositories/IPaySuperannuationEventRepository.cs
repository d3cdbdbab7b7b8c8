/*
 * Declares the superannuation payment store: a line factory and two reference checks, one against
 * an employee payment event and one against a fund, each check run within a unit of work.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PaySuperannuationEvent
    /// </summary>
    public interface IPaySuperannuationEventRepository : IRepository<ISAPIPaySuperannuationEvent>
    {
        /// <summary>
        /// Builds a line from one payment event, one of its financial lines and a fund id, and
        /// needs no unit of work.
        /// </summary>
        IPaySuperannuationEventLine GetNewLine(IEmployeePaymentEvent employeePaymentEvent, ISAPIEmployeePaymentEventFinancialLine employeePaymentEventFinancialLine, int superannuationFundId);

        bool HasEventsReferenceEmployeePaymentEventId(IUnitOfWork uow, int employeePaymentEventId);

        bool HasReferenceToSuperFund(IUnitOfWork uow, int superannuationFundId);
    }
}
