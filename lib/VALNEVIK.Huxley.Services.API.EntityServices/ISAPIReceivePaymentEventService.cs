using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives payment of customer invoices.
    /// </summary>
    public interface ISAPIReceivePaymentEventService : IReceivePaymentEventService
    {
        bool HasEventsReferencePaymentMethodId(IDataSession ds, int paymentMethodId);
    }
}
