/*
 * Combines the inventory move event, the service business event and self-cloning, and adds no
 * members.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISAPIInventoryMoveEvent : IInventoryMoveEvent, VALNEVIK.Huxley.Services.API.Events.ISAPIBusinessEvent, ICloneable<ISAPIInventoryMoveEvent>
    {
    }
}
