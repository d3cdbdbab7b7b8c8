using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// Tells the notification service (Popeye) that invoices of an online file changed.
    /// </summary>
    public interface IPopeyeNotificationService : IService
    {
        void DispatchInvoicesEvent(IEnumerable<IReceivePaymentEvent> events, string eventType);

        void DispatchInvoicesEvent(IEnumerable<ISaleEvent> events, string eventType);
    }
}
