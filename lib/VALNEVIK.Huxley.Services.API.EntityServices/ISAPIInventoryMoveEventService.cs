/*
 * Ties the inventory move event service to the business-object contract over IInventoryMoveEvent
 * and adds no members.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIInventoryMoveEventService : IInventoryMoveEventService, ISAPIBusinessObjectService<IInventoryMoveEvent>
    {
    }
}
