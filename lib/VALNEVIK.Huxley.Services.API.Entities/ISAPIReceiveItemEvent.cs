/*
 * Service-side receive-item event that joins the shared event, the service transfer-event contract
 * and typed cloning.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIReceiveItemEvent : IReceiveItemEvent, VALNEVIK.Huxley.Services.API.Events.ISAPIBaseTransferEvent, ICloneable<ISAPIReceiveItemEvent>
    {
    }
}
