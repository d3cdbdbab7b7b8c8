using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of paymentSummarySession
    /// </summary>
    public interface ISAPIPaymentSummarySession : IPaymentSummarySession, ICloneable<ISAPIPaymentSummarySession>
    {
    }
}
