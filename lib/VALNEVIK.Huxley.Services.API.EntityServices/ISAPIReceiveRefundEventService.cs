using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives a refund from a supplier.
    /// </summary>
    public interface ISAPIReceiveRefundEventService : IReceiveRefundEventService
    {
    }
}
