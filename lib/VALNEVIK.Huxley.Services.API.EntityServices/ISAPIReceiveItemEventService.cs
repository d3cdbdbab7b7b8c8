using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that receives ordered items.
    /// </summary>
    public interface ISAPIReceiveItemEventService : IReceiveItemEventService
    {
    }
}
