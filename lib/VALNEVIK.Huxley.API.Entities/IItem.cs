using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// An item: something bought, sold or kept in stock. Its buying, selling and inventory details are parts that
    /// the item has only while it is purchased, sold or inventoried.
    /// </summary>
    public interface IItem : IAggregateRoot
    {
        int Id { get; }

        string ItemNumber { get; set; }

        string ItemName { get; set; }

        string ItemDescription { get; set; }

        /// <summary>Whether sales and purchases describe the item by its description (otherwise by its name).</summary>
        bool UseItemDescriptionOnSalesPurchases { get; set; }

        bool IsInactive { get; set; }

        bool IsSold { get; }

        bool IsPurchased { get; }

        bool IsInventoried { get; }

        IInventoriedItem InventoriedItem { get; set; }

        IPurchasedItem PurchasedItem { get; set; }

        ISoldItem SoldItem { get; set; }

        int? IncomeAccountId { get; set; }

        int? ExpenseAccountId { get; set; }

        int? CostOfSalesAccountId { get; set; }

        int? AssetAccountId { get; set; }

        /// <summary>The ids of the custom list values the item is tagged with.</summary>
        ICollection<int> CustomListValues { get; }

        ICollection<IItemCustomFieldValue> CustomFieldValues { get; }

        ICollection<IItemHistoryLine> HistoryLines { get; }

        /// <summary>Takes the item's present purchased part as the one it was read with.</summary>
        void ClearPurchasedItemTrackingCollection();
    }
}
