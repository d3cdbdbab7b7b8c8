using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of ReceivePaymentEvent.
    /// </summary>
    public interface ISAPIReceivePaymentEvent : IReceivePaymentEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIReceivePaymentEvent>
    {
        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>Whether the payment was entered as a transfer of an invoice's money (not a plain receipt).</summary>
        bool IsTransfer { get; set; }

        /// <summary>The event number when the event was read from the company file.</summary>
        string FirstLoadedEventId { get; }

        bool IsPropertyDirty(string propertyName);
    }
}
