using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that adjusts inventory quantities and values.
    /// </summary>
    public interface IInventoryAdjustmentEventService : IEventService<IInventoryAdjustmentEvent>
    {
    }
}
