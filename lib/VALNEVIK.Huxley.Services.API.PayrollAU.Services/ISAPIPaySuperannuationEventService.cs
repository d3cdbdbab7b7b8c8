/*
 * Adds two yes/no checks to the superannuation payment event contract, each run in the caller's
 * data session. One checks a superannuation fund id; the other checks an employee payment event
 * id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the PaySuperannuationEvent service.
    /// </summary>
    public interface ISAPIPaySuperannuationEventService : IIntPaySuperannuationEventService, ISAPIBusinessObjectService<IPaySuperannuationEvent>
    {
        bool HasReferenceToSuperFund(IDataSession ds, int superannuationFundId);

        /// <summary>
        /// Same signature as the pay liability event member of this name.
        /// </summary>
        bool HasEventsReferenceEmployeePaymentEventId(IDataSession ds, int employeePaymentEventId);
    }
}
