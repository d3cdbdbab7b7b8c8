using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a refund received from a supplier.</summary>
    public interface ISAPIReceiveRefundEvent : IReceiveRefundEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIReceiveRefundEvent>
    {
    }
}
