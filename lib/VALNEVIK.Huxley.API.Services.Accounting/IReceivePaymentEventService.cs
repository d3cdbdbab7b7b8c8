/*
 * Declares the service for customer payment events: new lines against sales or sale orders,
 * payment details, a reversal of a payment, lookup by sale and the next event number.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that receives payment of customer invoices.
    /// </summary>
    public interface IReceivePaymentEventService : IEventService<IReceivePaymentEvent>
    {
        IReceivePaymentToSaleEventLine GetNewSaleEventLine();

        IReceivePaymentToSaleOrderLine GetNewSaleOrderLine();

        IPaymentDetails GetNewPaymentDetails();

        /// <summary>
        /// Gives the reversal of the payment event passed in.
        /// </summary>
        IReceivePaymentEvent GetReversal(IReceivePaymentEvent originalEvent);

        /// <summary>
        /// The payments tied to the sale with this id.
        /// </summary>
        IEnumerable<IReceivePaymentEvent> GetPaymentsBySaleEventId(int saleEventId);

        string GetNextEventId();
    }
}
