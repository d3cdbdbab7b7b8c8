using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives ordered items.
    /// </summary>
    public interface ISAPIReceiveItemEventService : IReceiveItemEventService, VALNEVIK.Huxley.Services.API.Core.ISAPIEventManagementService<IReceiveItemEvent>
    {
        /// <summary>Marks the receipt as no longer financially editable (a bill has taken its items over).</summary>
        /// <summary>The receipt of items of the purchase order in the session, or null.</summary>
        IReceiveItemEvent GetItemByOrderId(VALNEVIK.Huxley.API.Core.IDataSession ds, int orderId);

        /// <summary>A copy of the receipt, not saved yet.</summary>
        IReceiveItemEvent GetDuplicateReceiveItemEvent(IReceiveItemEvent receiveItemEvent);

        void SetReceiveItemEventToNonEditable(VALNEVIK.Huxley.API.Core.IDataSession ds, int receiveEventId);
    }
}
