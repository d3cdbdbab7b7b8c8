/*
 * Combines the NZ payment event contract with the service-side contract typed on the AU employee
 * payment event entity.
 */
using VALNEVIK.Huxley.API.Services.PayrollNZ;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollNZ.Services
{
    public interface ISAPINZEmployeePaymentEventService : IIntNZEmployeePaymentEventService, ISAPIBusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePaymentEvent>
    {
    }
}
