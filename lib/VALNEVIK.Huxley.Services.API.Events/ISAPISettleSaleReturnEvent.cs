using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of SettleSaleReturnEvent.
    /// </summary>
    public interface ISAPISettleSaleReturnEvent : IAggregateRoot
    {
    }
}
