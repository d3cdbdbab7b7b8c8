using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the PaymentSummarySession service.
    /// </summary>
    public interface ISAPIPaymentSummarySessionService : IIntPaymentSummarySessionService, ISAPIBusinessObjectService<IPaymentSummarySession>
    {
    }
}
