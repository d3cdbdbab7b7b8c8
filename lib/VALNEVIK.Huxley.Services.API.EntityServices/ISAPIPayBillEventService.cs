using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service side of the bill payments (GetItemById in a data session and the Establish checks come with the event-management service).</summary>
    public interface ISAPIPayBillEventService : IIntPayBillEventService, ISAPIEventManagementService<IPayBillEvent>
    {
    }
}
