/*
 * Combines the NZ payment-recording contract with the internal business-object contract for the
 * same AU payment entity.
 */
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollNZ
{
    public interface IIntNZEmployeePaymentEventService : INZEmployeePaymentEventService, IIntBusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePaymentEvent>
    {
    }
}
