using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that settle supplier debits against bills and purchase orders.
    /// </summary>
    public interface ISettlePurchaseReturnEventService : IEventService<ISettlePurchaseReturnEvent>
    {
        /// <summary>A new settlement of the debit (a purchase with a negative balance).</summary>
        ISettlePurchaseReturnEvent GetNewItem(IPurchaseEvent source);

        ISettlePurchaseReturnToPurchaseEventLine GetNewPurchaseEventLine();

        ISettlePurchaseReturnToPurchaseOrderLine GetNewPurchaseOrderLine();

        ISettlePurchaseReturnEvent GetReversal(ISettlePurchaseReturnEvent originalEvent);

        string GetNextEventId();
    }
}
