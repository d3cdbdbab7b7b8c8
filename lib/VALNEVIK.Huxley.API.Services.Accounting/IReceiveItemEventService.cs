using VALNEVIK.Huxley.API.Entities;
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

    }
}
