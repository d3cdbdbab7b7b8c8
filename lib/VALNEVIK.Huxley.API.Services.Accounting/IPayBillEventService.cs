/*
 * Extends the generic event service for bill payment events with factories for blank lines that
 * pay a purchase or a purchase order, plus reversals.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that pays supplier bills.
    /// </summary>
    public interface IPayBillEventService : IEventService<IPayBillEvent>
    {
        IPayBillToPurchaseEventLine GetNewEventLine();

        IPayBillToPurchaseOrderLine GetNewOrderLine();

        IPayBillEvent GetReversal(IPayBillEvent originalEvent);
    }
}
