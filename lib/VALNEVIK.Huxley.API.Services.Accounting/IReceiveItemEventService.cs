using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that receives ordered items.
    /// </summary>
    public interface IReceiveItemEventService : IBusinessObjectService<IReceiveItemEvent>
    {
        /// <summary>The receipt of items of the purchase order, or null.</summary>
        IReceiveItemEvent GetItemByOrderId(int orderId);

        /// <summary>A new receipt (not saved) of the item lines of the purchase order.</summary>
        IReceiveItemEvent GetNewReceiveItemFromPurchaseOrder(IPurchaseOrder order);

        IReceiveItemEventLine GetNewLine();
    }
}
