using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of ReceivePaymentEvent.
    /// </summary>
    public interface ISAPIReceivePaymentEvent : IAggregateRoot
    {
    }
}
