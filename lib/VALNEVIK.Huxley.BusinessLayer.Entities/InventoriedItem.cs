using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The inventory part of an item. It keeps the values it was read with, so that a change can be measured
    /// against what is stored.
    /// </summary>
    public class InventoriedItem : EntityBase, ISAPIInventoriedItem, IOriginalValueTracking
    {
        public int ItemId { get; set; }

        public int? DefaultSellLocationId { get; set; }

        public int? DefaultReceiveLocationId { get; set; }

        public decimal LastPrice { get; set; }

    /// <summary>How the item is built, when it is.</summary>
    [IncludeWithParent]
    public ItemAutoBuild ItemAutoBuild { get; set; }

    VALNEVIK.Huxley.API.Entities.IItemAutoBuild VALNEVIK.Huxley.API.Entities.IInventoriedItem.ItemAutoBuild => ItemAutoBuild;

        public double QuantityOnHandForPurchasesAndAdjustments { get; set; }

        public decimal CurrentValueOnHandForPurchasesAndAdjustments { get; set; }

        [NotMapped]
        public double TrackedQuantityOnHandForPurchasesAndAdjustments { get; private set; }

        [NotMapped]
        public decimal TrackedCurrentValueOnHandForPurchasesAndAdjustments { get; private set; }

        public void AcceptOriginalValues()
        {
            TrackedQuantityOnHandForPurchasesAndAdjustments = QuantityOnHandForPurchasesAndAdjustments;
            TrackedCurrentValueOnHandForPurchasesAndAdjustments = CurrentValueOnHandForPurchasesAndAdjustments;
        }
    }
}
