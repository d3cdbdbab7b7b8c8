/*
 * Declares the item contract on IBusinessObjectService<IItem>: lookups by id, number and tax code;
 * conversion of an IItem through MakePurchased, MakeSold and MakeInventoried; factories for new
 * sub-records; get, set and remove calls for item images, auto-build headers and auto-build lines;
 * and cost, price, tax-basis and history queries. Auto-build lines are addressed by the pair
 * autoBuildId and autoBuildLineId, while an auto-build header is addressed by inventoriedItemId.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IItemService : IBusinessObjectService<IItem>
    {
        bool AreAnyInventoriedItem(int[] itemIds);

        IInventoriedItem GetItemByInventoriedId(int inventoriedItemId);

        IItem GetItemByNumber(string itemNumber);

        IEnumerable<IItem> GetItemByNumbers(IEnumerable<string> itemNumbers);

        /// <summary>
        /// Each of the three Make methods takes the item and a bool flag and returns an IItem.
        /// </summary>
        IItem MakePurchased(IItem item, bool isPurchased);

        IItem MakeSold(IItem item, bool isSold);

        IItem MakeInventoried(IItem item, bool isInventoried);

        IInventoriedItem GetInventoriedItem();

        IPurchasedItem GetPurchasedItem();

        ISoldItem GetSoldItem();

        decimal GetDefaultPriceForItem(ISoldItem soldItem);

        ISoldItemPriceMatrixLine GetNewSoldItemPriceMatrixLineForSoldItem();

        IItemCustomFieldValue GetNewItemCustomFieldValue();

        decimal GetTaxBasisForSoldItem(ISoldItem soldItem, decimal actualPrice);

        /// <summary>
        /// Identical to GetTaxBasisForSoldItem apart from the extra actualQuantity, which is a
        /// double next to the decimal price.
        /// </summary>
        decimal GetTaxBasisForSoldItemWithQuantity(ISoldItem soldItem, decimal actualPrice, double actualQuantity);

        IItemImage GetNewItemImage(int itemId);

        IItemImage GetItemImage(int itemId);

        void SetItemImage(IItemImage image);

        void RemoveItemImage(IItemImage image);

        IItemAutoBuild GetNewItemAutoBuild();

        IItemAutoBuild GetItemAutoBuild(int inventoriedItemId);

        void SetItemAutoBuild(IItemAutoBuild itemAutoBuild);

        /// <summary>
        /// Takes the inventoried item id, whereas RemoveItemImage takes the IItemImage object
        /// itself.
        /// </summary>
        void RemoveItemAutoBuild(int inventoriedItemId);

        IItemAutoBuildLine GetNewItemAutoBuildLine();

        IItemAutoBuildLine GetItemAutoBuildLine(int autoBuildId, int autoBuildLineId);

        void SetItemAutoBuildLine(int autoBuildId, IItemAutoBuildLine itemAutoBuildLine);

        void RemoveItemAutoBuildLine(int autoBuildId, int autoBuildLineId);

        IItemHistoryLine GetNewItemHistoryLine();

        IEnumerable<IItemHistoryLine> GetItemHistoryLineByItem(int itemId);

        IEnumerable<IItemHistoryLine> GetItemHistoryLinesByYearPeriod(int itemId, int year, int historyPeriod);

        /// <summary>
        /// is13 is a bool flag passed with the as-at date; the balance comes back as a decimal.
        /// </summary>
        decimal GetItemBeginningBalance(int itemId, DateTime asAtDate, bool is13);

        string GetItemNumberByItemId(int itemId);

        bool IsItemExistIsInventoriedItem(int itemId);

        bool HasPrimarySupplierReorder(int cardId);

        decimal GetLastCostForItem(int itemId);

        decimal GetStandardCostForItem(int itemId);

        decimal GetLastOrStandardCostForItem(int itemId);

        IEnumerable<IItem> GetItemByTaxCodeId(int taxcodeId);

        string GetCustomFieldValueForItem(IItem theItem, ICustomField aField);

        bool IsSoldItem(int itemId);

        /// <summary>
        /// The result is keyed by int, with double values.
        /// </summary>
        Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit();
    }
}
