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
        void SetReceiveItemEventToNonEditable(VALNEVIK.Huxley.API.Core.IDataSession ds, int receiveEventId);
    }
}
