using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of ReceiveRefundEvent.
    /// </summary>
    public interface ISAPIReceiveRefundEvent : IReceiveRefundEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIReceiveRefundEvent>
    {
        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>The refund this one reverses.</summary>
        int? ReversedReceiveRefundEventId { get; set; }
    }
}
