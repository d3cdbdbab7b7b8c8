/*
 * Declares the service for supplier refund events: new lines against purchases, payment details, a
 * reversal of a refund and the next event number.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that receives a refund from a supplier.
    /// </summary>
    public interface IReceiveRefundEventService : IEventService<IReceiveRefundEvent>
    {
        IReceiveRefundForPurchaseEventLine GetNewEventLine();

        IPaymentDetails GetNewPaymentDetails();

        /// <summary>
        /// Gives the reversal of the refund event passed in.
        /// </summary>
        IReceiveRefundEvent GetReversal(IReceiveRefundEvent originalEvent);

        string GetNextEventId();
    }
}
