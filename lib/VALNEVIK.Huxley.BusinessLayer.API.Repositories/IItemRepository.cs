/*
 * Declares the item repository contract. It has factories for new inventoried, purchased and sold
 * item parts, price matrix lines, custom field values, images and auto-build records, and get, set
 * and remove calls for an item's image, auto-build and auto-build lines. It looks up items by
 * number, account, location or id list, and gives cost, quantity, beginning balance and unit
 * conversion figures. Its checks ask whether sales, purchases, events, templates, pools or
 * transactions refer to an item. Most calls take a unit of work, a few a data session.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IItemRepository : IRepository<ISAPIItem>
    {
        /// <summary>The ids of the list that are of inventoried items.</summary>
        ICollection<int> GetOnlyInventoriedItemIds(IDataSession ds, IEnumerable<int> itemIds);

        IInventoriedItem GetNewInventoriedItem();

        IPurchasedItem GetNewPurchasedItem();

        ISoldItem GetNewSoldItem();

        ISoldItemPriceMatrixLine GetNewSoldItemPriceMatrixLineForSoldItem();

        IItemCustomFieldValue GetNewItemCustomFieldValue();

        /// <summary>
        /// This is the only factory that takes an argument: the id of the item the image belongs
        /// to.
        /// </summary>
        IItemImage GetNewItemImage(int itemId);

        IItemAutoBuild GetNewItemAutoBuild();

        IItemAutoBuildLine GetNewItemAutoBuildLine();

        IItemHistoryLine GetNewItemHistoryLine();

        bool AreAnyInventoriedItem(IUnitOfWork uow, int[] itemIds);

        IInventoriedItem GetItemByInventoriedId(IUnitOfWork uow, int inventoriedItemId);

        /// <summary>
        /// Takes an IExecutableQuery instead of a list of numbers; its Execute method filters a
        /// sequence of items within a data session.
        /// </summary>
        IEnumerable<IItem> GetItemByItemNumbers(IUnitOfWork uow, IExecutableQuery<ISAPIItem> query);

        int GetItemIdByItemNumber(IUnitOfWork uow, string itemNumber);

        string GetItemNumberByItemId(IDataSession ds, int itemId);

        IItemImage GetItemImage(IUnitOfWork uow, int itemId);

        /// <summary>
        /// Setting takes the whole image object, while getting and removing need only the item id.
        /// </summary>
        void SetItemImage(IUnitOfWork uow, ISAPIItemImage image);

        void RemoveItemImage(IUnitOfWork uow, int itemId);

        IItemAutoBuild GetItemAutoBuild(IUnitOfWork uow, int inventoriedItemId);

        void SetItemAutoBuild(IUnitOfWork uow, ISAPIItemAutoBuild itemAutoBuild);

        void RemoveItemAutoBuild(IUnitOfWork uow, int inventoriedItemId);

        IItemAutoBuildLine GetItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, int autoBuildLineId);

        /// <summary>
        /// Auto-build lines are addressed by the auto-build id plus, for get and remove, a line id.
        /// </summary>
        void SetItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, ISAPIItemAutoBuildLine itemAutoBuildLine);

        void RemoveItemAutoBuildLine(IUnitOfWork uow, int autoBuildId, int autoBuildLineId);

        bool HasAutoBuildLineForInventoriedItem(IUnitOfWork uow, int inventoriedItemId);

        IEnumerable<IItemHistoryLine> GetItemHistoryLineByItem(IUnitOfWork uow, int itemId);

        IEnumerable<IItemHistoryLine> GetItemHistoryLinesByYearPeriod(IUnitOfWork uow, int itemId, int year, int historyPeriod);

        decimal GetOnHandAverageCostForPurchasesAndAdjustments(IUnitOfWork uow, int itemId);

        /// <summary>
        /// The getOriginalValue flag on this and the next method chooses between two figures; the
        /// average cost method above has no such flag.
        /// </summary>
        double GetOnHandQuantityForPurchasesAndAdjustments(IUnitOfWork uow, int itemId, bool getOriginalValue);

        decimal GetCurrentValueOnHandForPurchasesAndAdjustments(IUnitOfWork uow, int itemId, bool getOriginalValue);

        bool IsItemExistIsInventoriedItem(IUnitOfWork uow, int itemId);

        bool HasPrimarySupplierReorder(IDataSession ds, int cardId);

        bool HasItemByAccountId(IUnitOfWork uow, int accountId);

        IEnumerable<ISAPIItem> GetItemByAccountId(IUnitOfWork uow, int accountId);

        /// <summary>The items with the ids, with their buying, selling and stock details.</summary>
        IEnumerable<ISAPIItem> GetMultipleItemsWithDetailsByIds(IUnitOfWork uow, IEnumerable<int> itemIds);

        IEnumerable<ISAPIItem> GetInventoriedItemByLocation(IUnitOfWork uow, int locationId);

        decimal GetLastCostForItem(IUnitOfWork uow, int itemId);

        decimal GetStandardCostForItem(IUnitOfWork uow, int itemId);

        /// <summary>
        /// Sits beside the separate last-cost and standard-cost lookups and takes the same
        /// arguments.
        /// </summary>
        decimal GetLastOrStandardCostForItem(IUnitOfWork uow, int itemId);

        decimal GetItemBeginningBalance(IUnitOfWork uow, int itemId, DateTime asAtDate, int financialYear, int financialPeriod);

        bool IsItemPurchased(IUnitOfWork uow, int itemId);

        bool IsSoldItem(IUnitOfWork uow, int itemId);

        Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit(IUnitOfWork uow);

        double GetNumberItemsPerSellingUnit(IUnitOfWork uow, int itemId);

        /// <summary>
        /// The single-item overload returns a double; the array overload below returns one factor
        /// per item id in a dictionary.
        /// </summary>
        double GetNumberItemsPerBuyingUnit(IUnitOfWork uow, int itemId);

        /// <summary>The items in a buying unit of each item (1 where the item sets none).</summary>
        IDictionary<int, double> GetNumberItemsPerBuyingUnit(IUnitOfWork uow, int[] itemIds);

        /// <summary>
        /// The Has checks from here down each take a unit of work and an item id and answer with
        /// one bool, covering events and their templates separately.
        /// </summary>
        bool HasSaleTransactionsByItem(IUnitOfWork uow, int itemId);

        bool HasPurchaseTransactionsByItem(IUnitOfWork uow, int itemId);

        bool HasReceiveItemEventLineByItem(IUnitOfWork uow, int itemId);

        bool HasReceiveItemEventLineTemplateByItem(IUnitOfWork uow, int itemId);

        bool HasInventoryAdjustmentEventLineByItem(IUnitOfWork uow, int itemId);

        bool HasInventoryAdjustmentEventLineTemplateByItem(IUnitOfWork uow, int itemId);

        bool HasBuildItemEventLineByItem(IUnitOfWork uow, int itemId);

        bool HasBuildItemEventLineTemplateByItem(IUnitOfWork uow, int itemId);

        bool HasInventoryPoolByItem(IUnitOfWork uow, int itemId);

        bool HasInventoryTransactionByItem(IUnitOfWork uow, int itemId);
    }
}
