/*
 * An item record with its number, names, accounts and inactive flag, whose inventoried, purchased
 * and sold parts are separate records read with it; whether the item is inventoried, purchased or
 * sold depends only on whether that part is present. IItem sees the parts, custom field values and
 * history lines through explicit members that cast on set and wrap the mapped lists without
 * copying. The unmapped lists of pools, transactions, registers, activity and item lines are
 * ignored by the mapping and start empty. TrackedPurchasedItem keeps the purchased part as
 * recorded by ClearPurchasedItemTrackingCollection, for comparison with a later PurchasedItem.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item. Its inventoried, purchased and sold parts are records of their own, read with it; the lines
    /// that name the item (events, orders, quotes, their templates, inventory) are read by the item repository
    /// when an item is read for deleting.
    /// </summary>
    public class Item : EntityBase, ISAPIItem
    {
        public string ItemNumber { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public bool UseItemDescriptionOnSalesPurchases { get; set; }

        /// <summary>The account an inventoried item is bought into (its asset account).</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int? InventoriedAcctId => AssetAccountId;

        /// <summary>The account a non-inventoried item is bought to (its expense account).</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int? BuyAcctId => ExpenseAccountId;

        public bool IsInactive { get; set; }

        public int? IncomeAccountId { get; set; }

        public int? ExpenseAccountId { get; set; }

        public int? CostOfSalesAccountId { get; set; }

        public int? AssetAccountId { get; set; }

            /// <summary>
            /// Read with the item; a null part means the item has no such role.
            /// </summary>
            [IncludeWithParent]
        public InventoriedItem InventoriedItem { get; set; }

            [IncludeWithParent]
        public PurchasedItem PurchasedItem { get; set; }

            [IncludeWithParent]
        public SoldItem SoldItem { get; set; }

        /// <summary>
        /// IsInventoried, IsPurchased and IsSold follow from the parts alone, so setting
        /// InventoriedItem to null makes the item non-inventoried.
        /// </summary>
        [NotMapped]
        public bool IsInventoried => InventoriedItem != null;

        [NotMapped]
        public bool IsPurchased => PurchasedItem != null;

        [NotMapped]
        public bool IsSold => SoldItem != null;

        /// <summary>The purchased part the item was read (or last inserted) with.</summary>
        [NotMapped]
        public PurchasedItem TrackedPurchasedItem { get; private set; }

        /// <summary>
        /// IItem sees this same list, so values added through the interface change it.
        /// </summary>
        public List<int> CustomListValues { get; set; } = new List<int>();

        [IncludeWithParent]
        public List<ItemCustomFieldValue> ItemCustomFieldValue { get; set; } = new List<ItemCustomFieldValue>();

        [IncludeWithParent]
        public List<ItemHistoryLine> HistoryLines { get; set; } = new List<ItemHistoryLine>();

        /// <summary>
        /// These lists are not mapped, so the mapping neither reads nor stores them; each stays
        /// empty unless code fills it.
        /// </summary>
        [NotMapped]
    public List<InventoryPool> InventoryPool { get; set; } = new List<InventoryPool>();

        [NotMapped]
    public List<InventoryTransaction> InventoryTransaction { get; set; } = new List<InventoryTransaction>();

        [NotMapped]
    public List<ItemRegister> ItemRegister { get; set; } = new List<ItemRegister>();

        [NotMapped]
    public List<ItemActivity> ItemActivity { get; set; } = new List<ItemActivity>();

        [NotMapped]
    public List<SaleEventItemLine> SaleEventItemLine { get; set; } = new List<SaleEventItemLine>();

        [NotMapped]
    public List<PurchaseEventItemLine> PurchaseEventItemLine { get; set; } = new List<PurchaseEventItemLine>();

        [NotMapped]
    public List<SaleEventItemLineTemplate> SaleEventItemLineTemplate { get; set; } = new List<SaleEventItemLineTemplate>();

        [NotMapped]
    public List<PurchaseEventItemLineTemplate> PurchaseEventItemLineTemplate { get; set; } = new List<PurchaseEventItemLineTemplate>();

        [NotMapped]
    public List<SaleOrderItemLine> SaleOrderItemLine { get; set; } = new List<SaleOrderItemLine>();

        [NotMapped]
    public List<SaleQuoteItemLine> SaleQuoteItemLine { get; set; } = new List<SaleQuoteItemLine>();

        [NotMapped]
    public List<PurchaseOrderItemLine> PurchaseOrderItemLine { get; set; } = new List<PurchaseOrderItemLine>();

        [NotMapped]
    public List<PurchaseQuoteItemLine> PurchaseQuoteItemLine { get; set; } = new List<PurchaseQuoteItemLine>();

        [NotMapped]
    public List<SaleOrderItemLineTemplate> SaleOrderItemLineTemplate { get; set; } = new List<SaleOrderItemLineTemplate>();

        [NotMapped]
    public List<SaleQuoteItemLineTemplate> SaleQuoteItemLineTemplate { get; set; } = new List<SaleQuoteItemLineTemplate>();

        [NotMapped]
    public List<PurchaseOrderItemLineTemplate> PurchaseOrderItemLineTemplate { get; set; } = new List<PurchaseOrderItemLineTemplate>();

        [NotMapped]
    public List<PurchaseQuoteItemLineTemplate> PurchaseQuoteItemLineTemplate { get; set; } = new List<PurchaseQuoteItemLineTemplate>();

        IInventoriedItem IItem.InventoriedItem
        {
            get { return InventoriedItem; }
            // The cast means only the entity class is accepted; another implementation throws
            // InvalidCastException, and PurchasedItem and SoldItem below behave the same way.
            set { InventoriedItem = (InventoriedItem)value; }
        }

        IPurchasedItem IItem.PurchasedItem
        {
            get { return PurchasedItem; }
            set { PurchasedItem = (PurchasedItem)value; }
        }

        ISoldItem IItem.SoldItem
        {
            get { return SoldItem; }
            set { SoldItem = (SoldItem)value; }
        }

        ICollection<int> IItem.CustomListValues => CustomListValues;

        /// <summary>
        /// A new wrapper on each read, over the same list, so items added through the interface
        /// land in ItemCustomFieldValue and must be ItemCustomFieldValue objects; HistoryLines
        /// below works the same way.
        /// </summary>
        ICollection<IItemCustomFieldValue> IItem.CustomFieldValues =>
            new InterfaceCollection<IItemCustomFieldValue, ItemCustomFieldValue>(ItemCustomFieldValue);

        ICollection<IItemHistoryLine> IItem.HistoryLines =>
            new InterfaceCollection<IItemHistoryLine, ItemHistoryLine>(HistoryLines);

        /// <summary>
        /// Records the current PurchasedItem reference as TrackedPurchasedItem; replacing
        /// PurchasedItem later leaves the tracked one as it was, but changes made inside the same
        /// object show in both, since only the reference is kept.
        /// </summary>
        public void ClearPurchasedItemTrackingCollection()
        {
            TrackedPurchasedItem = PurchasedItem;
        }

        /// <summary>
        /// The copy comes from CloneAs in the base class, typed as ISAPIItem.
        /// </summary>
        public ISAPIItem Clone()
        {
            return CloneAs<ISAPIItem>();
        }
    }
}
