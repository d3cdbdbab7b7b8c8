/*
 * Service-side inventory adjustment event that is also a business event and can be cloned. It adds
 * the id of the adjustment it reverses and a deposited flag.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIInventoryAdjustmentEvent : IInventoryAdjustmentEvent, VALNEVIK.Huxley.Services.API.Events.ISAPIBusinessEvent, ICloneable<ISAPIInventoryAdjustmentEvent>
    {
        /// <summary>The adjustment this one reverses.</summary>
        int? ReversedInventoryAdjustmentEventId { get; set; }

        bool IsDeposited { get; set; }
    }
}
