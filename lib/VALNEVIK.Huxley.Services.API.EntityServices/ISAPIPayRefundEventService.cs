using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that pays a refund to a customer.
    /// </summary>
    public interface ISAPIPayRefundEventService : IPayRefundEventService
    {
    }
}
