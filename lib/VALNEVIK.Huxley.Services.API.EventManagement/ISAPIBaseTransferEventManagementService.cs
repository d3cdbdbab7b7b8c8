using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EventManagement
{
    /// <summary>The event services of sales, purchases and the other events with a card and an amount.</summary>
    public interface ISAPIBaseTransferEventManagementService<TIEvent> : ISAPIEventManagementService<TIEvent>
        where TIEvent : class, IBaseTransferEvent
    {
    }
}
