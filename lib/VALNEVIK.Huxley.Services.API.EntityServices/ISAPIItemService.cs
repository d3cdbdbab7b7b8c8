/*
 * Extends the item service with queries and updates across items. These cover references to custom
 * list values, locations, accounts and tax codes, cost and quantity figures, images, auto-build
 * definitions, history lines and last prices. Each member takes the IDataSession it works in, and
 * most identify the item by an int id.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIItemService : IIntItemService, ISAPIBusinessObjectService<IItem>
    {
        void RemoveReferenceToCustomListValueIdForAllItems(IDataSession dataSession, int valueId);

        IEnumerable<IItem> GetStockAlert(IDataSession ds);

        void UpdateAverageCostForOutstandingPurchasesAndAdjustments(IDataSession ds, int itemId, double unitCount, decimal unitCost);

        decimal GetOnHandAverageCostForPurchasesAndAdjustments(IDataSession ds, int itemId);

        /// <summary>
        /// getOriginalValue defaults to false here and in
        /// GetCurrentValueOnHandForPurchasesAndAdjustments, so callers must opt in to it.
        /// </summary>
        double GetOnHandQuantityForPurchasesAndAdjustments(IDataSession ds, int itemId, bool getOriginalValue = false);

        decimal GetCurrentValueOnHandForPurchasesAndAdjustments(IDataSession ds, int itemId, bool getOriginalValue = false);

        /// <summary>
        /// Takes an int array and returns the matching items as one IEnumerable.
        /// </summary>
        IEnumerable<IItem> GetItemByIds(IDataSession ds, int[] itemId);

        /// <summary>
        /// Image members get by item id but set and remove by passing the IItemImage itself.
        /// </summary>
        IItemImage GetItemImage(IDataSession ds, int itemId);

        void SetItemImage(IDataSession ds, IItemImage image);

        void RemoveItemImage(IDataSession ds, IItemImage image);

        /// <summary>
        /// Auto-build definitions are keyed by the inventoried item's id, and their lines by the
        /// auto-build id together with the line id.
        /// </summary>
        IItemAutoBuild GetItemAutoBuild(IDataSession ds, int inventoriedItemId);

        void SetItemAutoBuild(IDataSession ds, IItemAutoBuild itemAutoBuild);

        void RemoveItemAutoBuild(IDataSession ds, int inventoriedItemId);

        IItemAutoBuildLine GetItemAutoBuildLine(IDataSession ds, int autoBuildId, int autoBuildLineId);

        void SetItemAutoBuildLine(IDataSession ds, int autoBuildId, IItemAutoBuildLine itemAutoBuildLine);

        void RemoveItemAutoBuildLine(IDataSession ds, int autoBuildId, int autoBuildLineId);

        bool IsItemExistIsInventoriedItem(IDataSession ds, int itemId);

        bool HasItemByAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// The three cost getters return decimal. GetLastOrStandardCostForItem has the same name
        /// and signature as the one on the inventory pool service.
        /// </summary>
        decimal GetLastCostForItem(IDataSession ds, int itemId);

        decimal GetStandardCostForItem(IDataSession ds, int itemId);

        decimal GetLastOrStandardCostForItem(IDataSession ds, int itemId);

        IEnumerable<ISAPIItemHistoryLine> GetItemHistoryLineByItem(IDataSession ds, int itemId);

        IEnumerable<ISAPIItemHistoryLine> GetItemHistoryLinesByYearPeriod(IDataSession ds, int itemId, int year, int historyPeriod);

        /// <summary>
        /// Takes the ISAPIItem rather than its id, plus a date, and returns one history line for
        /// that date.
        /// </summary>
        ISAPIItemHistoryLine GetOrCreateHistoryLinesForItemDate(IDataSession ds, ISAPIItem item, DateTime dateOccurred);

        IEnumerable<ISAPIItem> GetItemByCustomListValueId(IDataSession dataSession, int valueId);

        IEnumerable<ISAPIItem> GetItemByAccountId(IDataSession dataSession, int accountId);

        /// <summary>
        /// taxcodeId is nullable, so callers may pass null.
        /// </summary>
        IEnumerable<ISAPIItem> GetItemByTaxCodeId(IDataSession ds, int? taxcodeId);

        void RemoveReferenceToLocationForInventoriedItem(IDataSession dataSession, int locationId);

        IEnumerable<ISAPIItem> GetInventoriedItemByLocation(IDataSession dataSession, int locationId);

        /// <summary>
        /// There are separate last-price setters for inventoried and for purchased items, each
        /// taking the item id and a decimal price.
        /// </summary>
        void UpdateLastPriceForInventoriedItem(IDataSession ds, int itemId, decimal price);

        void UpdateLastPriceForPurchasedItem(IDataSession ds, int itemId, decimal price);

        decimal GetItemBeginningBalance(IDataSession ds, int itemId, DateTime asAtDate, bool is13);

        bool IsItemPurchased(IDataSession ds, int itemId);

        bool IsSoldItem(IDataSession ds, int itemId);

        /// <summary>
        /// Takes no item id, only the session, and returns a Dictionary mapping int keys to double
        /// values.
        /// </summary>
        Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit(IDataSession ds);
    }
}
