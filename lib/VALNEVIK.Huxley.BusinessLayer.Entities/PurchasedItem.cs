/*
 * Keeps an item's buying settings. AcceptOriginalValues takes a snapshot of its buying unit and
 * its items per buying unit, so that later values can be compared against them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The buying part of an item.
    /// </summary>
    public class PurchasedItem : EntityBase, ISAPIPurchasedItem, IOriginalValueTracking
    {
        public int ItemId { get; set; }

        public bool StandardCostTaxInclusive { get; set; }

        public decimal StandardCost { get; set; }

        public decimal LastPurchasedPrice { get; set; }

        public string BuyingUnitOfMeasure { get; set; }

        /// <summary>
        /// Starts at 1 on a new object, meaning one item per buying unit until it is set otherwise.
        /// </summary>
        public double? NumberItemsPerBuyingUnit { get; set; } = 1;

        public int? BuyTaxCodeId { get; set; }

        public int? SupplierId { get; set; }

        public double? RestockingAlertLevel { get; set; }

        public double? DefaultReorderQuantity { get; set; }

        /// <summary>
        /// Null until AcceptOriginalValues runs; the private setters let only that method set the
        /// tracked values.
        /// </summary>
        [NotMapped]
        public double? TrackedNumberItemsPerBuyingUnit { get; private set; }

        [NotMapped]
        public string TrackedBuyingUnitOfMeasure { get; private set; }

        public void AcceptOriginalValues()
        {
            TrackedNumberItemsPerBuyingUnit = NumberItemsPerBuyingUnit;
            TrackedBuyingUnitOfMeasure = BuyingUnitOfMeasure;
        }
    }
}
