using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives payment of customer invoices.
    /// </summary>
    public interface ISAPIReceivePaymentEventService : IIntReceivePaymentEventService, ISAPIEventManagementService<IReceivePaymentEvent>
    {
        bool HasEventsReferencePaymentMethodId(IDataSession ds, int paymentMethodId);
    }
}
