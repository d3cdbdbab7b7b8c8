using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>
    /// The inventory adjustments that meet every criterion added.
    /// </summary>
    public class InventoryAdjustmentEventQuery : Query<ISAPIInventoryAdjustmentEvent>
    {
    }
}
