using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>The events that move units of items between locations.</summary>
    public interface IInventoryMoveEventService : IBusinessObjectService<IInventoryMoveEvent>
    {
        IInventoryMoveEventLine GetNewLine();
    }
}
