using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that refund customer credits.
    /// </summary>
    public interface ISAPIPayRefundEventService : IIntPayRefundEventService, ISAPIEventManagementService<IPayRefundEvent>
    {
    }
}
