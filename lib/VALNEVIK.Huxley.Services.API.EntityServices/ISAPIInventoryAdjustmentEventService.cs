using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that adjusts inventory quantities and values.
    /// </summary>
    public interface ISAPIInventoryAdjustmentEventService : IInventoryAdjustmentEventService, VALNEVIK.Huxley.Services.API.Core.ISAPIEventManagementService<VALNEVIK.Huxley.API.Entities.IInventoryAdjustmentEvent>
    {
    }
}
