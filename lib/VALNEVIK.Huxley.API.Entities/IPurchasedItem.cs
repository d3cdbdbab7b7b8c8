/*
 * Keeps the buying side of an item: costs, with standard cost flagged tax-inclusive or not, the
 * buying unit and its item count, and the supplier, tax code and restocking levels.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The buying part of an item.
    /// </summary>
    public interface IPurchasedItem : IDomainObject
    {
        bool StandardCostTaxInclusive { get; set; }

        decimal StandardCost { get; set; }

    decimal LastPurchasedPrice { get; set; }

        string BuyingUnitOfMeasure { get; set; }

        double? NumberItemsPerBuyingUnit { get; set; }

        int? BuyTaxCodeId { get; set; }

        int? SupplierId { get; set; }

        double? RestockingAlertLevel { get; set; }

        double? DefaultReorderQuantity { get; set; }
    }
}
