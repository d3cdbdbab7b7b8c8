/*
 * Serves items and the many records tied to them. A single read also loads every line, pool,
 * transaction and register that names the item, and an update saves the item's detail parts after
 * the row itself. Images, auto-builds, auto-build lines and history lines are reached through
 * small table helpers, and the cost, quantity and unit lookups read only the inventoried,
 * purchased or sold part they need. Checks for sale, purchase, build and adjustment lines find the
 * entity types by class name in the EF model and query each one by reflection. Most methods cast
 * the session to HuxleyDataContext, which throws for any other implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Items with their inventoried, purchased and sold parts, images, auto-builds and history lines.
    /// </summary>
    public class ItemRepository : RepositoryBase<Item, ISAPIItem>, IItemRepository
    {
        public ICollection<int> GetOnlyInventoriedItemIds(IDataSession ds, IEnumerable<int> itemIds)
        {
            // Copied to a list that the query takes as a fixed set of values; Distinct keeps that
            // list short when ids repeat.
            var ids = itemIds.Distinct().ToList();
            // The HashSet keeps each id once, and ids with no InventoriedItem row are left out:
            // input [3, 3, 7] with only item 7 inventoried gives {7}; empty input gives an empty
            // set.
            return new HashSet<int>(((HuxleyDataContext)ds).GetTable<InventoriedItem>().Where(i => ids.Contains(i.ItemId)).Select(i => i.ItemId));
        }

        /// <summary>An item read with the records that name it (what its delete checks).</summary>
        public override ISAPIItem GetItemById(IUnitOfWork uow, int id)
        {
            // The base read comes first; a missing id returns null and none of the queries below
            // run.
            var item = (Item)base.GetItemById(uow, id);
            if (item != null)
            {
                // Each of the sixteen assignments below is its own query on ItemId and replaces
                // whatever the navigation property held, so this read costs sixteen more round
                // trips than the base one.
                var context = (HuxleyDataContext)uow;
                item.InventoryPool = context.GetTable<InventoryPool>().Where(r => r.ItemId == id).ToList();
                item.InventoryTransaction = context.GetTable<InventoryTransaction>().Where(r => r.ItemId == id).ToList();
                item.ItemRegister = context.GetTable<ItemRegister>().Where(r => r.ItemId == id).ToList();
                item.ItemActivity = context.GetTable<ItemActivity>().Where(r => r.ItemId == id).ToList();
                item.SaleEventItemLine = context.GetTable<SaleEventItemLine>().Where(r => r.ItemId == id).ToList();
                item.PurchaseEventItemLine = context.GetTable<PurchaseEventItemLine>().Where(r => r.ItemId == id).ToList();
                item.SaleEventItemLineTemplate = context.GetTable<SaleEventItemLineTemplate>().Where(r => r.ItemId == id).ToList();
                item.PurchaseEventItemLineTemplate = context.GetTable<PurchaseEventItemLineTemplate>().Where(r => r.ItemId == id).ToList();
                item.SaleOrderItemLine = context.GetTable<SaleOrderItemLine>().Where(r => r.ItemId == id).ToList();
                item.SaleQuoteItemLine = context.GetTable<SaleQuoteItemLine>().Where(r => r.ItemId == id).ToList();
                item.PurchaseOrderItemLine = context.GetTable<PurchaseOrderItemLine>().Where(r => r.ItemId == id).ToList();
                item.PurchaseQuoteItemLine = context.GetTable<PurchaseQuoteItemLine>().Where(r => r.ItemId == id).ToList();
                item.SaleOrderItemLineTemplate = context.GetTable<SaleOrderItemLineTemplate>().Where(r => r.ItemId == id).ToList();
                item.SaleQuoteItemLineTemplate = context.GetTable<SaleQuoteItemLineTemplate>().Where(r => r.ItemId == id).ToList();
                item.PurchaseOrderItemLineTemplate = context.GetTable<PurchaseOrderItemLineTemplate>().Where(r => r.ItemId == id).ToList();
                item.PurchaseQuoteItemLineTemplate = context.GetTable<PurchaseQuoteItemLineTemplate>().Where(r => r.ItemId == id).ToList();
            }
            return item;
        }

        /// <summary>
        /// Saves the item with its inventoried, purchased and sold parts (as CardRepository.Update does a card's details).
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPIItem item)
        {
            // The base saves the item row first; SaveDetails then gets the item's change-tracker
            // entry. The cast to Item throws InvalidCastException for any other ISAPIItem
            // implementation.
            base.Update(uow, item);
            SaveDetails(((HuxleyDataContext)uow).Entry((Item)item));
        }

        /// <summary>
        /// The factories below only construct blank entities; none adds its object to a table.
        /// </summary>
        public IInventoriedItem GetNewInventoriedItem()
        {
            return new InventoriedItem();
        }

        public IPurchasedItem GetNewPurchasedItem()
        {
            return new PurchasedItem();
        }

        public ISoldItem GetNewSoldItem()
        {
            return new SoldItem();
        }

        public ISoldItemPriceMatrixLine GetNewSoldItemPriceMatrixLineForSoldItem()
        {
            return new SoldItemPriceMatrixLine();
        }

        public IItemCustomFieldValue GetNewItemCustomFieldValue()
        {
            return new ItemCustomFieldValue();
        }

        public IItemImage GetNewItemImage(int itemId)
        {
            // Only the image factory fills a key at creation, the owning item's id, which
            // SetItemImage uses to find the stored image.
            return new ItemImage { ItemId = itemId };
        }

        public IItemAutoBuild GetNewItemAutoBuild()
        {
            return new ItemAutoBuild();
        }

        public IItemAutoBuildLine GetNewItemAutoBuildLine()
        {
            return new ItemAutoBuildLine();
        }

        public IItemHistoryLine GetNewItemHistoryLine()
        {
            return new ItemHistoryLine();
        }

        public bool AreAnyInventoriedItem(IUnitOfWork uow, int[] itemIds)
        {
            // True when at least one of the ids is an item with an inventoried part; ids with no
            // item are ignored, and an empty array gives false.
            return Table(uow).Any(i => itemIds.Contains(i.RecordID) && i.InventoriedItem != null);
        }

        public IInventoriedItem GetItemByInventoriedId(IUnitOfWork uow, int inventoriedItemId)
        {
            // Matches the inventoried part's own RecordID, not the item id, and returns that
            // InventoriedItem row, or null when none has the id.
            return ((HuxleyDataContext)uow).GetTable<InventoriedItem>().FirstOrDefault(i => i.RecordID == inventoriedItemId);
        }

        public IEnumerable<IItem> GetItemByItemNumbers(IUnitOfWork uow, IExecutableQuery<ISAPIItem> query)
        {
            // The caller's query picks the items; this only runs it through the base GetItems and
            // recasts each result to IItem.
            return GetItems(uow, query).Cast<IItem>();
        }

        /// <summary>The id of the item with the number (0 when none has it).</summary>
        public int GetItemIdByItemNumber(IUnitOfWork uow, string itemNumber)
        {
            // Selecting RecordID before FirstOrDefault yields an int, so no match gives 0; if
            // several items share the number, the one returned depends on database order, since no
            // order is set.
            return Table(uow).Where(i => i.ItemNumber == itemNumber).Select(i => i.RecordID).FirstOrDefault();
        }

        public string GetItemNumberByItemId(IDataSession ds, int itemId)
        {
            // Null when no item has the id.
            return Table(ds).Where(i => i.RecordID == itemId).Select(i => i.ItemNumber).FirstOrDefault();
        }

        public IItemImage GetItemImage(IUnitOfWork uow, int itemId)
        {
            return Images(uow).FirstOrDefault(i => i.ItemId == itemId);
        }

        /// <summary>An item has one image: a new one takes the place of the one stored.</summary>
        public void SetItemImage(IUnitOfWork uow, ISAPIItemImage image)
        {
            // The image is found by its ItemId, so the item's first stored image is the one that
            // gets replaced.
            var stored = Images(uow).FirstOrDefault(i => i.ItemId == image.ItemId);
            if (stored == null)
            {
                // The cast throws InvalidCastException for an image that is not an ItemImage.
                Images(uow).InsertOnSubmit((ItemImage)image);
            }
            else if (!ReferenceEquals(stored, image))
            {
                // Only the image bytes are copied onto the tracked row. When the caller passes the
                // tracked row itself, the ReferenceEquals test skips the copy, because its bytes
                // are already in place.
                stored.ImageBinary = ((ItemImage)image).ImageBinary;
            }
        }

        public void RemoveItemImage(IUnitOfWork uow, int itemId)
        {
            // ToList reads the matching rows first so they can be passed to DeleteAllOnSubmit; an
            // item with no image gives an empty delete.
            Images(uow).DeleteAllOnSubmit(Images(uow).Where(i => i.ItemId == itemId).ToList());
        }

        public IItemAutoBuild GetItemAutoBuild(IUnitOfWork uow, int inventoriedItemId)
        {
            // Matches the built item's inventoried id: the first match if several exist, null if
            // none.
            return AutoBuilds(uow).FirstOrDefault(a => a.BuiltInventoriedItemId == inventoriedItemId);
        }

        public void SetItemAutoBuild(IUnitOfWork uow, ISAPIItemAutoBuild itemAutoBuild)
        {
            var autoBuild = (ItemAutoBuild)itemAutoBuild;
            // IsNew decides between insert and update; an existing auto-build goes to the
            // context's Update.
            if (autoBuild.IsNew)
            {
                AutoBuilds(uow).InsertOnSubmit(autoBuild);
            }
            else
            {
                ((HuxleyDataContext)uow).Update(autoBuild);
            }
        }

        public void RemoveItemAutoBuild(IUnitOfWork uow, int inventoriedItemId)
        {
            // Every auto-build for the built item is removed, not only the first; the rows are
            // read with ToList before the delete.
            AutoBuilds(uow).DeleteAllOnSubmit(AutoBuilds(uow).Where(a => a.BuiltInventoriedItemId == inventoriedItemId).ToList());
        }

        public IItemAutoBuildLine GetItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, int autoBuildLineId)
        {
            // Both ids must match, so a line id that belongs to another auto-build gives null.
            return AutoBuildLines(uow).FirstOrDefault(l => l.ItemAutoBuildId == autoBuildId && l.RecordID == autoBuildLineId);
        }

        public void SetItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, ISAPIItemAutoBuildLine itemAutoBuildLine)
        {
            var line = (ItemAutoBuildLine)itemAutoBuildLine;
            // The parent id is set before the insert-or-update choice, so saving an existing line
            // with another autoBuildId moves it to that auto-build.
            line.ItemAutoBuildId = autoBuildId;
            if (line.IsNew)
            {
                AutoBuildLines(uow).InsertOnSubmit(line);
            }
            else
            {
                ((HuxleyDataContext)uow).Update(line);
            }
        }

        public void RemoveItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, int autoBuildLineId)
        {
            // A mismatched pair of ids deletes nothing.
            AutoBuildLines(uow).DeleteAllOnSubmit(
                AutoBuildLines(uow).Where(l => l.ItemAutoBuildId == autoBuildId && l.RecordID == autoBuildLineId).ToList());
        }

        public bool HasAutoBuildLineForInventoriedItem(IUnitOfWork uow, int inventoriedItemId)
        {
            // True when the inventoried item is a component in any auto-build line, whichever
            // auto-build owns the line.
            return AutoBuildLines(uow).Any(l => l.ComponentInventoriedItemId == inventoriedItemId);
        }

        public IEnumerable<IItemHistoryLine> GetItemHistoryLineByItem(IUnitOfWork uow, int itemId)
        {
            // The list is sorted by year and then period, so lines come in time order; it is built
            // before return.
            return HistoryLines(uow).Where(l => l.ItemId == itemId).OrderBy(l => l.HistoryYear).ThenBy(l => l.HistoryPeriod).ToList();
        }

        public IEnumerable<IItemHistoryLine> GetItemHistoryLinesByYearPeriod(IUnitOfWork uow, int itemId, int year, int historyPeriod)
        {
            // Returns all of the item's lines for that exact year and period, in no set order.
            return HistoryLines(uow).Where(l => l.ItemId == itemId && l.HistoryYear == year && l.HistoryPeriod == historyPeriod).ToList();
        }

        /// <summary>The value on hand over the units on hand, from purchases and adjustments (0 with none on hand).</summary>
        public decimal GetOnHandAverageCostForPurchasesAndAdjustments(IUnitOfWork uow, int itemId)
        {
            // The value and the quantity come from the same inventoried part.
            var inventoried = InventoriedPart(uow, itemId);
            // For example, value 150.00 over quantity 12 gives 12.5. A quantity of 0 returns 0
            // instead of dividing by zero, and an item with no inventoried part also returns 0.
            if (inventoried == null || inventoried.QuantityOnHandForPurchasesAndAdjustments == 0)
            {
                return 0;
            }
            return inventoried.CurrentValueOnHandForPurchasesAndAdjustments / (decimal)inventoried.QuantityOnHandForPurchasesAndAdjustments;
        }

        public double GetOnHandQuantityForPurchasesAndAdjustments(IUnitOfWork uow, int itemId, bool getOriginalValue)
        {
            var inventoried = InventoriedPart(uow, itemId);
            if (inventoried == null)
            {
                return 0;
            }
            // getOriginalValue picks the Tracked field instead of the current one; no inventoried
            // part, or no item, gives 0.
            return getOriginalValue ? inventoried.TrackedQuantityOnHandForPurchasesAndAdjustments : inventoried.QuantityOnHandForPurchasesAndAdjustments;
        }

        public decimal GetCurrentValueOnHandForPurchasesAndAdjustments(IUnitOfWork uow, int itemId, bool getOriginalValue)
        {
            var inventoried = InventoriedPart(uow, itemId);
            if (inventoried == null)
            {
                return 0;
            }
            // Same choice as the quantity lookup above: with getOriginalValue set, the Tracked
            // value is returned.
            return getOriginalValue ? inventoried.TrackedCurrentValueOnHandForPurchasesAndAdjustments : inventoried.CurrentValueOnHandForPurchasesAndAdjustments;
        }

        public bool IsItemExistIsInventoriedItem(IUnitOfWork uow, int itemId)
        {
            // False both when the item does not exist and when it has no inventoried part.
            return Table(uow).Any(i => i.RecordID == itemId && i.InventoriedItem != null);
        }

        /// <summary>Whether an item is bought from the card (its primary supplier for reorders).</summary>
        public bool HasPrimarySupplierReorder(IDataSession ds, int cardId)
        {
            // Reads PurchasedItem rows directly and matches the card against SupplierId; no item
            // id is involved.
            return ((HuxleyDataContext)ds).GetTable<PurchasedItem>().Any(p => p.SupplierId == cardId);
        }

        public bool HasItemByAccountId(IUnitOfWork uow, int accountId)
        {
            // Uses the same filter as GetItemByAccountId, so the check and the list always agree
            // on which items match.
            return Table(uow).Any(ItemOfAccount(accountId));
        }

        public IEnumerable<ISAPIItem> GetItemByAccountId(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Where(ItemOfAccount(accountId)).ToList();
        }

        /// <summary>The items with the ids (their buying, selling and stock details are read with them).</summary>
        public IEnumerable<ISAPIItem> GetMultipleItemsWithDetailsByIds(IUnitOfWork uow, IEnumerable<int> itemIds)
        {
            // Copied to a list for the Contains below; missing ids are skipped, and a repeated id
            // still returns the item once, in database order.
            var ids = itemIds.ToList();
            return Table(uow).Where(i => ids.Contains(i.RecordID)).ToList();
        }

        public IEnumerable<ISAPIItem> GetInventoriedItemByLocation(IUnitOfWork uow, int locationId)
        {
            // An item matches when the location is its default sell location or its default
            // receive location; items with no inventoried part are never returned.
            return Table(uow).Where(i => i.InventoriedItem != null
                && (i.InventoriedItem.DefaultSellLocationId == locationId || i.InventoriedItem.DefaultReceiveLocationId == locationId)).ToList();
        }

        /// <summary>The last price paid: an inventoried item's last price, else a purchased item's.</summary>
        public decimal GetLastCostForItem(IUnitOfWork uow, int itemId)
        {
            // A missing item gives 0.
            var item = Table(uow).FirstOrDefault(i => i.RecordID == itemId);
            if (item == null)
            {
                return 0;
            }
            // A LastPrice of 0 counts as unset and falls through to the purchased part. Example:
            // LastPrice 0 with LastPurchasedPrice 8.40 gives 8.40; when neither price is set the
            // result is 0.
            if (item.InventoriedItem != null && item.InventoriedItem.LastPrice != 0)
            {
                return item.InventoriedItem.LastPrice;
            }
            return item.PurchasedItem?.LastPurchasedPrice ?? 0;
        }

        public decimal GetStandardCostForItem(IUnitOfWork uow, int itemId)
        {
            // An item with no purchased part, or no item at all, gives 0 through the
            // null-conditional and ??.
            return Table(uow).Where(i => i.RecordID == itemId).Select(i => i.PurchasedItem).FirstOrDefault()?.StandardCost ?? 0;
        }

        public decimal GetLastOrStandardCostForItem(IUnitOfWork uow, int itemId)
        {
            // A last cost of 0 counts as none: last 0 and standard 5.00 gives 5.00. This takes up
            // to two reads.
            var last = GetLastCostForItem(uow, itemId);
            return last != 0 ? last : GetStandardCostForItem(uow, itemId);
        }

        /// <summary>The value of the item's stock before the date: its inventory transactions dated before it.</summary>
        public decimal GetItemBeginningBalance(IUnitOfWork uow, int itemId, DateTime asAtDate, int financialYear, int financialPeriod)
        {
            // Only transactions dated strictly before asAtDate count, so transactions on that date
            // are left out. The filter runs in the database; AsEnumerable moves the decimal sum
            // into memory, and no rows give 0.
            return ((HuxleyDataContext)uow).GetTable<InventoryTransaction>()
                .Where(t => t.ItemId == itemId && t.TransactionDate < asAtDate)
                .AsEnumerable()
                .Sum(t => t.TotalAmount);
        }

        public bool IsItemPurchased(IUnitOfWork uow, int itemId)
        {
            // Both this check and IsSoldItem below return false for an id with no item.
            return Table(uow).Any(i => i.RecordID == itemId && i.PurchasedItem != null);
        }

        public bool IsSoldItem(IUnitOfWork uow, int itemId)
        {
            return Table(uow).Any(i => i.RecordID == itemId && i.SoldItem != null);
        }

        public Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit(IUnitOfWork uow)
        {
            // Only items with a sold part and a positive count are kept. The > 0 test also drops
            // nulls, so .Value always has a value; an item whose count is 0 is absent.
            return Table(uow).Where(i => i.SoldItem != null && i.SoldItem.NumberItemsPerSellingUnit > 0)
                .Select(i => new { i.RecordID, i.SoldItem.NumberItemsPerSellingUnit })
                .ToDictionary(i => i.RecordID, i => i.NumberItemsPerSellingUnit.Value);
        }

        /// <summary>The items in one selling unit of the item; 1 when none is set.</summary>
        public double GetNumberItemsPerSellingUnit(IUnitOfWork uow, int itemId)
        {
            // No item, no sold part or no count gives null, which ?? turns into 1; a stored 0 is
            // returned as 0.
            return Table(uow).Where(i => i.RecordID == itemId).Select(i => i.SoldItem.NumberItemsPerSellingUnit).SingleOrDefault() ?? 1;
        }

        /// <summary>The items in one buying unit of the item; 1 when none is set.</summary>
        public double GetNumberItemsPerBuyingUnit(IUnitOfWork uow, int itemId)
        {
            // The batch overload returns a key for every requested id, so this indexer cannot
            // miss.
            return GetNumberItemsPerBuyingUnit(uow, new[] { itemId })[itemId];
        }

        public IDictionary<int, double> GetNumberItemsPerBuyingUnit(IUnitOfWork uow, int[] itemIds)
        {
            // found holds only the ids that exist, with their count or null.
            var found = Table(uow).Where(i => itemIds.Contains(i.RecordID))
                .Select(i => new { i.RecordID, i.PurchasedItem.NumberItemsPerBuyingUnit })
                .ToDictionary(i => i.RecordID, i => i.NumberItemsPerBuyingUnit);
            // Distinct stops ToDictionary from throwing on repeated ids, and every requested id
            // gets an entry. Example: [4, 9, 4], where item 4 has 12 and item 9 is missing or has
            // no count, gives {4: 12, 9: 1}.
            return itemIds.Distinct().ToDictionary(id => id, id => found.TryGetValue(id, out var units) ? units ?? 1 : 1);
        }

        public bool HasSaleTransactionsByItem(IUnitOfWork uow, int itemId)
        {
            // Matches by class name: any entity named Sale…Line counts, e.g. SaleEventItemLine and
            // SaleOrderItemLine, while names ending in Template are left out.
            return HasRowsOfItem(uow, t => t.Name.StartsWith("Sale", StringComparison.Ordinal) && t.Name.EndsWith("Line", StringComparison.Ordinal), itemId);
        }

        public bool HasPurchaseTransactionsByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name.StartsWith("Purchase", StringComparison.Ordinal) && t.Name.EndsWith("Line", StringComparison.Ordinal), itemId);
        }

        public bool HasReceiveItemEventLineByItem(IUnitOfWork uow, int itemId)
        {
            // These checks name one entity class exactly; a class that is abstract or has no
            // ItemId is skipped, and the check gives false.
            return HasRowsOfItem(uow, t => t.Name == "ReceiveItemEventLine", itemId);
        }

        public bool HasReceiveItemEventLineTemplateByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name == "ReceiveItemEventLineTemplate", itemId);
        }

        public bool HasInventoryAdjustmentEventLineByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name == "InventoryAdjustmentEventLine", itemId);
        }

        public bool HasInventoryAdjustmentEventLineTemplateByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name == "InventoryAdjustmentEventLineTemplate", itemId);
        }

        public bool HasBuildItemEventLineByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name == "BuildItemEventLine", itemId);
        }

        public bool HasBuildItemEventLineTemplateByItem(IUnitOfWork uow, int itemId)
        {
            return HasRowsOfItem(uow, t => t.Name == "BuildItemEventLineTemplate", itemId);
        }

        public bool HasInventoryPoolByItem(IUnitOfWork uow, int itemId)
        {
            // Pool and transaction checks query their tables directly, without the reflection
            // HasRowsOfItem uses.
            return ((HuxleyDataContext)uow).GetTable<InventoryPool>().Any(p => p.ItemId == itemId);
        }

        public bool HasInventoryTransactionByItem(IUnitOfWork uow, int itemId)
        {
            return ((HuxleyDataContext)uow).GetTable<InventoryTransaction>().Any(t => t.ItemId == itemId);
        }

        private static System.Linq.Expressions.Expression<Func<Item, bool>> ItemOfAccount(int accountId)
        {
            // An item matches when the account is any one of its income, expense, cost-of-sales or
            // asset accounts.
            return i => i.IncomeAccountId == accountId || i.ExpenseAccountId == accountId
                || i.CostOfSalesAccountId == accountId || i.AssetAccountId == accountId;
        }

        private static InventoriedItem InventoriedPart(IUnitOfWork uow, int itemId)
        {
            // Reads only the inventoried part; the result is null when the item is missing or has
            // no such part.
            return ((HuxleyDataContext)uow).GetTable<Item>().Where(i => i.RecordID == itemId).Select(i => i.InventoriedItem).FirstOrDefault();
        }

        private static Table<ItemImage> Images(IUnitOfWork uow)
        {
            // These helpers return a fresh table handle on each call; they hold no state.
            return ((HuxleyDataContext)uow).GetTable<ItemImage>();
        }

        private static Table<ItemAutoBuild> AutoBuilds(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<ItemAutoBuild>();
        }

        private static Table<ItemAutoBuildLine> AutoBuildLines(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<ItemAutoBuildLine>();
        }

        private static Table<ItemHistoryLine> HistoryLines(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<ItemHistoryLine>();
        }

        /// <summary>
        /// Whether a record of an entity the filter picks, and that has an ItemId, is of the item.
        /// </summary>
        private static bool HasRowsOfItem(IUnitOfWork uow, Func<Type, bool> entityFilter, int itemId)
        {
            var context = (HuxleyDataContext)uow;
            // The method keeps the EF model's non-abstract entity types that the filter accepts
            // and that have an ItemId property. Because each type is known only at run time, it
            // calls the parameterless DbContext.Set overload by reflection (Type.EmptyTypes skips
            // Set(string)). EF.Property reads ItemId as int?, so nullable and non-nullable columns
            // compare alike. Any stops at the first type with a matching row, and each type
            // checked costs one query.
            return context.Model.GetEntityTypes()
                .Where(e => entityFilter(e.ClrType) && !e.ClrType.IsAbstract && e.FindProperty("ItemId") != null)
                .Any(e => ((IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes)
                        .MakeGenericMethod(e.ClrType).Invoke(context, null))
                    .Any(r => EF.Property<int?>(r, "ItemId") == itemId));
        }
    }
}
