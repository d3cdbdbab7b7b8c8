using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that pays supplier bills.
    /// </summary>
    public interface ISAPIPayBillEventService : IPayBillEventService
    {
    }
}
