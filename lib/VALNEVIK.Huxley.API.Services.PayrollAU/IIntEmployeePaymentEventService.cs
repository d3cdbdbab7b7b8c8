using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The published side of the employee payment service.
    /// </summary>
    public interface IIntEmployeePaymentEventService : IEmployeePaymentEventService, IIntBusinessObjectService<IEmployeePaymentEvent>
    {
    }
}
