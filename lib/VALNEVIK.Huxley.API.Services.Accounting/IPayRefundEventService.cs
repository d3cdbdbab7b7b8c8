/*
 * Extends the generic event service for refund payment events with a blank line factory for lines
 * tied to a sale. It also adds reversals and a lookup of the refunds recorded against one sale
 * event id.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that refund customer credits.
    /// </summary>
    public interface IPayRefundEventService : IEventService<IPayRefundEvent>
    {
        IPayRefundForSaleEventLine GetNewLine();

        IPayRefundEvent GetReversal(IPayRefundEvent originalEvent);

        IEnumerable<IPayRefundEvent> GetRefundsBySaleEventId(int saleEventId);
    }
}
