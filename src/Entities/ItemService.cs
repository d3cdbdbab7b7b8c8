using VALNEVIK.Huxley.API;
using System;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Entities.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.Item;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.BusinessLayer.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.ServiceModel;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Queries.Item;
using VALNEVIK.Huxley.Services.Entities.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Extensions;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IItemService))]
    [EndpointContract(typeof(IIntItemService))]
    public class ItemService : BusinessObjectService<IItem, ISAPIItem>, ISAPIItemService
    {
        #region Constructors

        public ItemService(ICompanyFile cf)
            : base(cf) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines if any items within the specified item id list is an inventoried item
        /// </summary>
        /// <param name="itemIds">Item Id collection</param>
        /// <returns>True if any of the items with the specified item ids is an inventoried item</returns>
        public bool AreAnyInventoriedItem(int[] itemIds)
        {
            // The result is returned before the unit of work is disposed. No Authorize call is
            // made here, unlike the other public lookups.
            using (IUnitOfWork dataSession = CompanyFile.GetNewUnitOfWork())
            {
                return ((IItemRepository)Repository).AreAnyInventoriedItem(dataSession, itemIds);
            }
        }

        /// <summary>
        /// Get item by inventorised item id
        /// </summary>
        /// <param name="inventoriedItemId">inventorised item id</param>
        /// <returns>Found item</returns>
        public IInventoriedItem GetItemByInventoriedId(int inventoriedItemId)
        {
            Authorize();

            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork())
            {
                return ((IItemRepository)Repository).GetItemByInventoriedId(ds, inventoriedItemId);
            }
        }

        /// <summary>
        /// Gets item by item number
        /// </summary>
        /// <param name="itemNumber">The item number</param>
        /// <returns>the item with the specified item number</returns>
        public IItem GetItemByNumber(string itemNumber)
        {
            Authorize();

            var itemQuery = new ItemQuery();

            itemQuery.Add(new ItemNumberCriterion(itemNumber));

            var itemRepository = (IItemRepository)Repository;
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                // The results are filtered again for an exact, case-sensitive match on the number.
                // SingleOrDefault throws if two items share that exact number, and returns null if
                // none do.
                return
                    itemRepository.GetItems(ds, itemQuery).ToList().Where(
                        c => c.ItemNumber.Equals(itemNumber)).SingleOrDefault ();
            }
        }

        /// <summary>
        /// Get item by item number, 18.2.3 api
        /// </summary>
        /// <param name="itemNumbers">item numbers</param>
        /// <returns>the items with the specified item numbers</returns>
        public IEnumerable<IItem> GetItemByNumbers(IEnumerable<string> itemNumbers)
        {
            Authorize();

            var itemQuery = new ItemQuery();

            itemQuery.Add(new ItemNumbersCriterion(itemNumbers));

            var itemRepository = (IItemRepository)Repository;
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                // The results are materialised before the unit of work is disposed, so the caller
                // never enumerates a closed session.
                return itemRepository.GetItemByItemNumbers(ds, itemQuery).ToList();
            }
        }

        /// <summary>
        /// Makes the item have a purchased item augmentation. 
        /// </summary>
        /// <param name="item">Item for augmenting</param>
        /// <param name="isPurchased">Whether to add or remove the purchased item augmentation</param>
        /// <returns>Item with purchased item added or removed</returns>
        public IItem MakePurchased(IItem item, bool isPurchased)
        {
            Authorize();

            // 1) We need to add a new purchased item 
            if (isPurchased)
            {
                // A new purchased part always receives the compliance-region default for standard
                // cost tax inclusion, the same as in GetPurchasedItem.
                IPurchasedItem newPurchasedItem = ((IItemRepository)Repository).GetNewPurchasedItem();
                SetPurchasedItemDefault(newPurchasedItem);
                // Any existing purchased part is replaced, not merged. Nothing is saved here, so
                // the caller must persist the item.
                item.PurchasedItem = newPurchasedItem;
            }
            else
            {
                // 3) We need to remove the purchased item for everything else. 
                item.PurchasedItem = null;
            }

            // This method will now just make the existing change on the field, which is why we return it.
            return item;
        }

        /// <summary>
        /// Makes the item have a sale item augmentation. 
        /// </summary>
        /// <param name="item">Item for augmenting</param>
        /// <param name="isSold">Whether to add or remove the sold item augmentation</param>
        /// <returns>Item with sold item added or removed</returns>
        public IItem MakeSold(IItem item, bool isSold)
        {
            Authorize();

            // 1) We need to add a new sold item            
            if (isSold)
            {
                ISoldItem newItem = ((IItemRepository)Repository).GetNewSoldItem();
                // A new sold part replaces any existing one, and the item is not saved here.
                item.SoldItem = newItem;
            }
            else
            {
                // 3) We need to remove the sold item for everything else. 
                item.SoldItem = null;
            }

            // This method will now just make the existing change on the field, which is why we return it.
            return item;
        }

        /// <summary>
        /// MakeInventoried
        /// </summary>
        /// <param name="item">the item</param>
        /// <param name="isInventoried">item is inventoried</param>
        /// <returns>item</returns>
        [RequiredFeature(ProductFeature.InventoryItem)]
        public IItem MakeInventoried(IItem item, bool isInventoried)
        {
            Authorize();

            // 1) We need to add a new inventoried item            
            if (isInventoried)
            {
                IInventoriedItem newItem = ((IItemRepository)Repository).GetNewInventoriedItem();
                // A new inventoried part replaces any existing one, and the item is not saved
                // here.
                item.InventoriedItem = newItem;
            }
            else
            {
                // 3) We need to remove the inventoried item for everything else.                                   
                item.InventoriedItem = null;
            }

            // This method will now just make the existing change on the
            // field, which is why we return it.
            return item;
        }

        /// <summary>
        /// Gets the inventoried item.
        /// </summary>
        /// <returns>The inventoried item</returns>
        public IInventoriedItem GetInventoriedItem()
        {
            return ((IItemRepository)Repository).GetNewInventoriedItem();
        }

        /// <summary>
        /// Gets the purchased item.
        /// </summary>
        /// <returns>
        /// The purchased item.
        /// </returns>
        public IPurchasedItem GetPurchasedItem()
        {
            IPurchasedItem purchaseItem
                = ((IItemRepository)Repository).GetNewPurchasedItem();

            // Set the standard cost default based on the compliance
            SetPurchasedItemDefault(purchaseItem);

            return purchaseItem;
        }

        /// <summary>
        /// Gets the sold item.
        /// </summary>
        /// <returns>
        /// The sold item.
        /// </returns>
        public ISoldItem GetSoldItem()
        {
            return ((IItemRepository)Repository).GetNewSoldItem();
        }

        /// <summary>
        /// Gets the default Selling Price for a sold item. 
        /// </summary>
        /// <param name="soldItem">The sold item.</param>
        /// <returns>
        /// The base selling price
        /// </returns>
        public decimal GetDefaultPriceForItem(ISoldItem soldItem)
        {
            Authorize();
            // A missing base selling price is treated as 0.
            if (!soldItem.BaseSellingPrice.HasValue)
            {
                return 0;
            }

            return soldItem.BaseSellingPrice.Value;
        }

        /// <summary>
        /// Gets a new price level line.
        /// </summary>
        /// <returns>
        /// The Sold Item Price Matrix Line.
        /// </returns>
        [RequiredFeature(ProductFeature.MultipleItemPrices)]
        public ISoldItemPriceMatrixLine GetNewSoldItemPriceMatrixLineForSoldItem()
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewSoldItemPriceMatrixLineForSoldItem();
        }

        /// <summary>
        /// Creates and returns New Item Custom Field Value
        /// </summary>
        /// <returns>
        /// ItemCustomFieldValue, newly created
        /// </returns>
        public IItemCustomFieldValue GetNewItemCustomFieldValue()
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewItemCustomFieldValue();
        }

        /// <summary>
        /// RemoveReferenceToCustomListValueIdForAllItems
        /// </summary>
        /// <param name="dataSession">
        /// The data Session.
        /// </param>
        /// <param name="valueId">
        /// The value Id.
        /// </param>
        public void RemoveReferenceToCustomListValueIdForAllItems(IDataSession dataSession, int valueId)
        {
            var items = GetItemByCustomListValueId(dataSession, valueId);
            // Remove is called inside the filter, so only items that actually held the value are
            // saved again. Items are saved without validation, so the removal cannot be rejected.
            items.Where(item => item.CustomListValues.Remove(valueId)).ForEach(item => UpdateItemWithNoValidation(dataSession, item));
        }

        /// <summary>
        /// GetTaxBasisForSoldItem
        /// </summary>
        /// <param name="soldItem">
        /// The sold Item.
        /// </param>
        /// <param name="actualPrice">
        /// Price of job item
        /// </param>
        /// <returns>
        /// decimal value
        /// </returns>
        public decimal GetTaxBasisForSoldItem(ISoldItem soldItem, decimal actualPrice)
        {
            // A quantity of 1 picks the largest quantity break below 1, which is normally the 0
            // break.
            return GetTaxBasisForSoldItemWithQuantity(soldItem, actualPrice, 1);
        }

        /// <summary>
        /// Gets sold item price based on price level and quantity.
        /// </summary>
        /// <param name="soldItem">
        /// The sold item.
        /// </param>
        /// <param name="priceLevelId">
        /// The price level id.
        /// </param>
        /// <param name="soldQuantity">The sold quantity.</param>
        /// <returns>
        /// sold price
        /// </returns>
        [RequiredFeature(ProductFeature.MultipleItemPrices)]
        private static decimal GetSoldItemPrice(ISoldItem soldItem, int? priceLevelId, double soldQuantity)
        {
            if (soldItem != null)
            {
                // The base selling price is used only when there is no price level or the level is
                // still new. A set level never uses the base price, even when the matrix has no
                // match.
                if (priceLevelId != null && !priceLevelId.IsNew())
                {
                    var soldItemPriceMatrixLine = soldItem.PriceMatrix.GroupBy(i => i.Quantity).OrderByDescending(s => s.Key)
                                     .FirstOrDefault(s =>
                                         (soldQuantity > 0
                                                 ? s.Key < soldQuantity
                                                 : s.Key == 0)).FirstOrDefault(l => l.PriceLevelId == priceLevelId);

                    // If no break qualifies, or the chosen break has no line for this price level,
                    // the result falls through to 0. It does not fall back to the base selling
                    // price.
                    if (soldItemPriceMatrixLine != null)
                    {
                        return soldItemPriceMatrixLine.PriceForQuantity;
                    }
                }
                else
                {
                    if (soldItem.BaseSellingPrice != null)
                    {
                        return soldItem.BaseSellingPrice.Value;
                    }
                }
            }

            // A null sold item, or a missing base selling price, gives a price of 0.
            return 0;
        }

        /// <summary>
        /// Gets the tax basis for sold item taking into account quantity and sold item tax calculation.
        /// </summary>
        /// <param name="soldItem">
        /// The sold item.
        /// </param>
        /// <param name="actualPrice">
        /// The actual price.
        /// </param>
        /// <param name="actualQuantity">The actual quantity.</param>
        /// <returns>
        /// The tax basis price
        /// </returns>
        [RequiredFeature(ProductFeature.MultipleItemPrices)]
        public decimal GetTaxBasisForSoldItemWithQuantity(ISoldItem soldItem, decimal actualPrice, double actualQuantity)
        {
            Authorize();

            // The tax basis follows the item's CalcSalesTaxOn setting. Any setting not handled
            // below falls back to the actual price.
            if (soldItem.CalcSalesTaxOn == CalculateSalesTaxOn.BaseSellingPrice)
            {
                if (!soldItem.BaseSellingPrice.HasValue)
                {
                    return 0;
                }

                return soldItem.BaseSellingPrice.Value;
            }

            if (soldItem.CalcSalesTaxOn == CalculateSalesTaxOn.ActualSellingPrice)
            {
                return actualPrice;
            }

            if (soldItem.CalcSalesTaxOn == CalculateSalesTaxOn.PriceMatrix)
            {
                // The price matrix basis needs both a tax basis price level and at least one
                // matrix line. If either is missing, an exception is thrown instead of returning
                // 0.
                if (soldItem.TaxBasisPriceLevelId == null)
                {
                    throw new InvalidOperationException("Requested Price Matrix basis for price, but no price matrix level set");
                }

                if (soldItem.PriceMatrix.Count > 0)
                {
                    // The matrix lookup can still return 0 when no quantity break or level line
                    // matches.
                    return GetSoldItemPrice(soldItem, soldItem.TaxBasisPriceLevelId, actualQuantity);
                }

                throw new InvalidOperationException("Requested Price Matrix basis for price, but no price matrix detected.");
            }

            return actualPrice;
        }

        /// <summary>
        /// Gets New Item Image
        /// </summary>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// a new IItemImage instance
        /// </returns>
        public IItemImage GetNewItemImage(int itemId)
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewItemImage(itemId);
        }

        /// <summary>
        /// Gets Item Image
        /// </summary>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// IItemImage with the itemId supplied
        /// </returns>
        public IItemImage GetItemImage(int itemId)
        {
            Authorize();
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemImage(ds, itemId);
            }
        }

        /// <summary>
        /// Set Item Image
        /// </summary>
        /// <param name="image">
        /// The item image.
        /// </param>
        public void SetItemImage(IItemImage image)
        {
            Authorize();
            // The unit of work is opened with false, as for the other write paths. The inner
            // method submits its changes before the session is disposed.
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(false))
            {
                SetItemImage(ds, image);
            }
        }

        /// <summary>
        /// Remove Item Image
        /// </summary>
        /// <param name="image">
        /// The item image.
        /// </param>
        public void RemoveItemImage(IItemImage image)
        {
            Authorize();
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(false))
            {
                RemoveItemImage(ds, image);
            }
        }

        /// <summary>
        /// GetNewItemAutoBuild
        /// </summary>
        /// <returns>
        /// a new instance of IItemAutoBuild
        /// </returns>
        public IItemAutoBuild GetNewItemAutoBuild()
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewItemAutoBuild();
        }

        /// <summary>
        /// GetItemAutoBuild
        /// </summary>
        /// <param name="inventoriedItemId">
        /// The inventoried item Id.
        /// </param>
        /// <returns>
        /// IItemAutoBuild also inventoriedItemId supplied
        /// </returns>
        public IItemAutoBuild GetItemAutoBuild(int inventoriedItemId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemAutoBuild(ds, inventoriedItemId);
            }
        }

        /// <summary>
        /// SetItemAutoBuild
        /// </summary>
        /// <param name="itemAutoBuild">
        /// The item auto build.
        /// </param>
        public void SetItemAutoBuild(IItemAutoBuild itemAutoBuild)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                SetItemAutoBuild(ds, itemAutoBuild);
            }
        }

        /// <summary>
        /// RemoveItemAutoBuild
        /// </summary>
        /// <param name="inventoriedItemId">
        /// The inventoried item Id
        /// </param>
        public void RemoveItemAutoBuild(int inventoriedItemId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                RemoveItemAutoBuild(ds, inventoriedItemId);
            }
        }

        /// <summary>
        /// GetNewItemAutoBuildLine
        /// </summary>
        /// <returns>
        /// a new instance of IItemAutoBuildLine
        /// </returns>
        public IItemAutoBuildLine GetNewItemAutoBuildLine()
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewItemAutoBuildLine();
        }

        /// <summary>
        /// GetItemAutoBuildLine
        /// </summary>
        /// <param name="autoBuildId">
        /// The auto build Id.
        /// </param>
        /// <param name="autoBuildLineId">
        /// The auto build line Id.
        /// </param>
        /// <returns>
        /// exist IItemAutoBuildLine with specific autoBuildId and autoBuildLineIr
        /// </returns>
        public IItemAutoBuildLine GetItemAutoBuildLine(int autoBuildId, int autoBuildLineId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemAutoBuildLine(ds, autoBuildId, autoBuildLineId);
            }
        }

        /// <summary>
        /// SetItemAutoBuildLine
        /// </summary>
        /// <param name="autoBuildId">
        /// The auto build Id.
        /// </param>
        /// <param name="itemAutoBuildLine">
        /// The item auto build line.
        /// </param>
        public void SetItemAutoBuildLine(int autoBuildId, IItemAutoBuildLine itemAutoBuildLine)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                SetItemAutoBuildLine(ds, autoBuildId, itemAutoBuildLine);
            }
        }

        /// <summary>
        /// RemoveItemAutoBuildLine
        /// </summary>
        /// <param name="autoBuildId">
        /// The auto build Id.
        /// </param>
        /// <param name="autoBuildLineId">
        /// The auto build line Id.
        /// </param>
        public void RemoveItemAutoBuildLine(int autoBuildId, int autoBuildLineId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                RemoveItemAutoBuildLine(ds, autoBuildId, autoBuildLineId);
            }
        }

        /// <summary>
        /// Get new item history line
        /// </summary>
        /// <returns>
        /// new item historyline
        /// </returns>
        public IItemHistoryLine GetNewItemHistoryLine()
        {
            Authorize();
            return ((IItemRepository)Repository).GetNewItemHistoryLine();
        }

        /// <summary>
        /// GetItemHistoryLineByItem
        /// </summary>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// The list of item Historyline
        /// </returns>
        public IEnumerable<IItemHistoryLine> GetItemHistoryLineByItem(int itemId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemHistoryLineByItem(ds, itemId);
            }
        }

        /// <summary>
        /// Get yearly summed item history lines for a given year and period
        /// </summary>
        /// <param name="itemId">
        /// identifier for item to Get history line for (not zero)
        /// </param>
        /// <param name="year">
        /// fin year to get history for (not 0 or less than 0)
        /// </param>
        /// <param name="historyPeriod">
        /// fin period in history year (in range 1-13)
        /// </param>
        /// <returns>
        /// yearly summed <see cref="IEnumerable{IItemHistoryLine}"/>
        /// </returns>
        public IEnumerable<IItemHistoryLine> GetItemHistoryLinesByYearPeriod(int itemId, int year, int historyPeriod)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemHistoryLinesByYearPeriod(ds, itemId, year, historyPeriod);
            }
        }

        /// <summary>
        /// Get beginning balance for item in selected year
        /// </summary>
        /// <param name="itemId">id of item to get balance for</param>
        /// <param name="asAtDate">date of start of year to show beginning balance for</param>
        /// <param name="is13">flag to indicate 13 period type on/off </param>
        /// <returns>beginning balance</returns>
        public decimal GetItemBeginningBalance(int itemId, DateTime asAtDate, bool is13)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                return GetItemBeginningBalance(ds, itemId, asAtDate, is13);
            }
        }

        #region Overrides - Helping Resolve S+PS to R&PS

        /// <summary>
        /// Deletes an item.
        /// </summary>
        /// <param name="ds">The data source.</param>
        /// <param name="item">The item to delete.</param>
        /// <param name="results">The validation results.</param>
        /// <returns>
        /// True if the item was deleted, otherwise false.
        /// </returns>
        public override bool DeleteItem(IDataSession ds, IItem item, out IEnumerable<IValidationResult> results)
        {
            var isPurchased = item.IsPurchased;
            var isSold = item.IsSold;
            return base.DeleteItem(ds, item, out results);
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="ds">The data session</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="validateItem">Whether or not to run validation.</param>
        /// <param name="validationResults">The validation results.</param>
        /// <param name="ignoreWarnings">Whether or not to ignore warnings.</param>
        /// <param name="throwOnError">A flag to determine if exception is thrown if validation fails and there is no validation error subscriber</param>
        /// <returns>
        /// The inserted item.
        /// </returns>
        protected internal override IItem InsertItem(
            IDataSession ds, 
            IItem item,
            bool validateItem, 
            out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings,
            bool throwOnError = true)
        {
            // Validation, warnings and throwing on error are all handled by the base insert. This
            // override only adds the tracking reset.
            var retItem = base.InsertItem(
                ds, 
                item, 
                validateItem,
                out validationResults, 
                ignoreWarnings,
                throwOnError);

            // Reset purchased item tracking after all native hooks are clear. 
            if (retItem != null)
            {
                retItem.ClearPurchasedItemTrackingCollection();
            }

            return retItem;
        }

        #endregion

        public IEnumerable<IItem> GetStockAlert(IDataSession ds)
        {
            var itemQuery = new ItemQuery();
            itemQuery.Add(new StockAlertCriterion());
            // The session must be an IUnitOfWork, because it is cast directly for the repository
            // call.
            return ((IItemRepository)Repository).GetItems((IUnitOfWork)ds, itemQuery);
        }

        public void UpdateAverageCostForOutstandingPurchasesAndAdjustments(IDataSession ds, int itemId, double unitCount, decimal unitCost)
        {
            var itemRepo = (IItemRepository)Repository;
            var item = itemRepo.GetItemById((IUnitOfWork)ds, itemId);

            // Non-inventoried items are left unchanged and are not updated. The item is not
            // checked for null before IsInventoried is read.
            if (item.IsInventoried)
            {
                var invItem = (ISAPIInventoriedItem)(item.InventoriedItem);
                // A negative unit count lowers the running quantity. The value below changes by
                // the same signed amount.
                invItem.QuantityOnHandForPurchasesAndAdjustments = invItem.QuantityOnHandForPurchasesAndAdjustments + unitCount;
                // With a non-zero unit count the added value is count times cost, rounded to 2
                // places: 3 units at 1.005 give 3.015, which rounds to 3.02 under the rounding
                // utility's rules. With a zero count the unit cost alone, rounded, is added to the
                // value while the quantity stays the same.
                var value = unitCount != 0 ? RoundingUtility.Round((decimal)unitCount * unitCost, 2) : RoundingUtility.Round(unitCost, 2);
                invItem.CurrentValueOnHandForPurchasesAndAdjustments = invItem.CurrentValueOnHandForPurchasesAndAdjustments + value;
                itemRepo.Update((IUnitOfWork)ds, item);
            }
        }

        public decimal GetOnHandAverageCostForPurchasesAndAdjustments(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).GetOnHandAverageCostForPurchasesAndAdjustments((IUnitOfWork)ds, itemId);
        }

        public double GetOnHandQuantityForPurchasesAndAdjustments(IDataSession ds, int itemId, bool getOriginalValue = false)
        {
            return ((IItemRepository)Repository).GetOnHandQuantityForPurchasesAndAdjustments((IUnitOfWork)ds, itemId, getOriginalValue);
        }

        public decimal GetCurrentValueOnHandForPurchasesAndAdjustments(IDataSession ds, int itemId, bool getOriginalValue = false)
        {
            return ((IItemRepository)Repository).GetCurrentValueOnHandForPurchasesAndAdjustments((IUnitOfWork)ds, itemId, getOriginalValue);
        }

        public IEnumerable<IItem> GetItemByIds(IDataSession ds, int[] itemId)
        {
            // This query is deferred. It runs only when the caller enumerates the results, so the
            // session must still be open at that point.
            return ((IUnitOfWork)ds).GetTable<Item>(false)
                .Where(t => itemId.Contains(t.RecordID));
        }

        public IItemImage GetItemImage(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).GetItemImage((IUnitOfWork)ds, itemId);
        }

        public void SetItemImage(IDataSession ds, IItemImage image)
        {
            if (image == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var results = new List<IValidationResult>();
            if (image.ItemImage == null)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = image,
                            PropertyName = "ItemImage",
                            Code = ValidationCodes.NullValueNotSupported
                        });
            }

            // The image size limit is read from the ItemImage_ImageMaxLength rule when one exists,
            // using that rule's first parameter. Without the rule the limit is 200000 bytes.
            IEnumerable<IBusinessRuleDescriptor> descriptors = GetValidationRules(typeof(IItem));
            int max = 200000;

            IBusinessRuleDescriptor item = descriptors.Where(l => l.RuleName == "ItemImage_ImageMaxLength").FirstOrDefault();

            if (item != null)
            {
                max = Convert.ToInt32(item.Parameters.First().Value);
            }

            // The image is cast to ItemImage to read the raw bytes. Any other IItemImage
            // implementation fails the cast here, and a null ImageBinary throws.
            if (((ItemImage)image).ImageBinary.Length > max)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = image,
                            PropertyName = "ItemImage",
                            Code = ValidationCodes.ImageTooBig
                        });
            }

            var item2 = this.GetItemById(ds, image.ItemId);
            if (item2 == null)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = image,
                            PropertyName = "ItemId",
                            Code = ValidationCodes.ItemIdNotFound
                        });
            }

            // All image problems are collected first and thrown together, so nothing is written
            // unless every check passes.
            if (results.Count > 0)
            {
                throw new HuxleyValidationException(results);
            }

            // Changes are submitted on the caller's session, so any other pending changes in that
            // session are saved as well.
            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)Repository).SetItemImage(dataSource, (ISAPIItemImage)image);
            dataSource.SubmitChanges();
        }

        public void RemoveItemImage(IDataSession ds, IItemImage image)
        {
            if (image == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var item = this.GetItemById(ds, image.ItemId);
            if (item == null)
            {
                throw new HuxleyValidationException(
                    new ValidationResult { BusinessObject = image, PropertyName = "ItemId", Code = ValidationCodes.ItemIdNotFound });
            }

            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)this.Repository).RemoveItemImage((IUnitOfWork)ds, image.ItemId);
            dataSource.SubmitChanges();
        }

        public IItemAutoBuild GetItemAutoBuild(IDataSession ds, int inventoriedItemId)
        {
            return ((IItemRepository)Repository).GetItemAutoBuild((IUnitOfWork)ds, inventoriedItemId);
        }

        public void SetItemAutoBuild(IDataSession ds, IItemAutoBuild itemAutoBuild)
        {
            if (itemAutoBuild == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var results = new List<IValidationResult>();
            // This lookup and the item lookup below open their own units of work. They do not use
            // the session that is passed in.
            var existingInventoriedItem = GetItemAutoBuild(itemAutoBuild.BuiltInventoriedItemId);
            // A duplicate is reported only when the stored recipe for this built item has the same
            // Id and the incoming recipe is new.
            if (existingInventoriedItem != null && existingInventoriedItem.Id == itemAutoBuild.Id && itemAutoBuild.IsNew)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuild,
                            PropertyName = "BuiltInventoriedItemId",
                            Code = ValidationCodes.RecordAlreadyExist
                        });
            }

            var item = this.GetItemByInventoriedId(itemAutoBuild.BuiltInventoriedItemId);
            if (item == null)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuild,
                            PropertyName = "BuiltInventoriedItemId",
                            Code = ValidationCodes.BuiltInventoriedItemIdNotFound
                        });
            }

            // The quantity built must be between 1 and 99999999999 inclusive. Both bounds are
            // checked, so a value can only fail one of them.
            if (itemAutoBuild.QuantityBuilt > 99999999999d)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuild,
                            PropertyName = "QuantityBuilt",
                            Code = ValidationCodes.ValueTooBig
                        });
            }

            if (itemAutoBuild.QuantityBuilt < 1d)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuild,
                            PropertyName = "QuantityBuilt",
                            Code = ValidationCodes.ValueTooSmall
                        });
            }

            // Results are gathered before anything is thrown, so one exception reports every
            // failed check on the recipe.
            if (results.Count > 0)
            {
                throw new HuxleyValidationException(results);
            }

            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)Repository).SetItemAutoBuild(dataSource, (ISAPIItemAutoBuild)itemAutoBuild);
            dataSource.SubmitChanges();
        }

        public void RemoveItemAutoBuild(IDataSession ds, int inventoriedItemId)
        {
            // An unknown inventoried id is reported as ArgumentNull instead of a validation
            // result.
            if (GetItemByInventoriedId(inventoriedItemId) == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)Repository).RemoveItemAutoBuild((IUnitOfWork)ds, inventoriedItemId);
            dataSource.SubmitChanges();
        }

        public IItemAutoBuildLine GetItemAutoBuildLine(IDataSession ds, int autoBuildId, int autoBuildLineId)
        {
            return ((IItemRepository)Repository).GetItemAutoBuildLine((IUnitOfWork)ds, autoBuildId, autoBuildLineId);
        }

        public void SetItemAutoBuildLine(IDataSession ds, int autoBuildId, IItemAutoBuildLine itemAutoBuildLine)
        {
            if (itemAutoBuildLine == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var results = new List<IValidationResult>();
            // Component quantity uses the same 1 to 99999999999 range as the quantity built.
            if (itemAutoBuildLine.ComponentQuantity > 99999999999d)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuildLine,
                            PropertyName = "ComponentQuantity",
                            Code = ValidationCodes.ValueTooBig
                        });
            }

            if (itemAutoBuildLine.ComponentQuantity < 1d)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuildLine,
                            PropertyName = "ComponentQuantity",
                            Code = ValidationCodes.ValueTooSmall
                        });
            }

            // The component must be an existing inventoried item, looked up by its inventoried id
            // rather than its item id.
            var item = this.GetItemByInventoriedId(itemAutoBuildLine.ComponentInventoriedItemId);
            if (item == null)
            {
                results.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemAutoBuildLine,
                            PropertyName = "ComponentInventoriedItemId",
                            Code = ValidationCodes.ComponentInventoriedItemIdNotFound
                        });
            }

            if (results.Count > 0)
            {
                throw new HuxleyValidationException(results);
            }

            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)Repository).SetItemAutoBuildLine(dataSource, autoBuildId, (ISAPIItemAutoBuildLine)itemAutoBuildLine);
            dataSource.SubmitChanges();
        }

        public void RemoveItemAutoBuildLine(IDataSession ds, int autoBuildId, int autoBuildLineId)
        {
            if (GetItemAutoBuildLine(ds, autoBuildId, autoBuildLineId) == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var dataSource = (IUnitOfWork)ds;
            ((IItemRepository)Repository).RemoveItemAutoBuildLine((IUnitOfWork)ds, autoBuildId, autoBuildLineId);
            dataSource.SubmitChanges();
        }

        public string GetItemNumberByItemId(int itemId)
        {
            // A summary data session is used for this read-only lookup instead of a full unit of
            // work.
            using (var ds = CompanyFile.GetSummaryDataSession())
            {
                return ((IItemRepository)Repository).GetItemNumberByItemId(ds, itemId);
            }
        }

        public bool IsItemExistIsInventoriedItem(int itemId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return IsItemExistIsInventoriedItem(ds, itemId);
            }
        }

        public bool IsItemExistIsInventoriedItem(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).IsItemExistIsInventoriedItem((IUnitOfWork)ds, itemId);
        }

        public bool HasPrimarySupplierReorder(int cardId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return ((IItemRepository)Repository).HasPrimarySupplierReorder(ds, cardId);
            }
        }

        public bool HasItemByAccountId(IDataSession ds, int accountId)
        {
            return ((IItemRepository)Repository).HasItemByAccountId((IUnitOfWork)ds, accountId);
        }

        public decimal GetLastCostForItem(int itemId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return GetLastCostForItem(ds, itemId);
            }
        }

        public decimal GetLastCostForItem(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).GetLastCostForItem((IUnitOfWork)ds, itemId);
        }

        public decimal GetStandardCostForItem(int itemId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return GetStandardCostForItem(ds, itemId);
            }
        }

        public decimal GetStandardCostForItem(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).GetStandardCostForItem((IUnitOfWork)ds, itemId);
        }

        public decimal GetLastOrStandardCostForItem(int itemId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return GetLastOrStandardCostForItem(ds, itemId);
            }
        }

        public decimal GetLastOrStandardCostForItem(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).GetLastOrStandardCostForItem((IUnitOfWork)ds, itemId);
        }

        public IEnumerable<ISAPIItemHistoryLine> GetItemHistoryLineByItem(IDataSession ds, int itemId)
        {
            Authorize();
            // Each history line is cast to ISAPIItemHistoryLine. A line of any other type fails
            // when the results are enumerated.
            return ((IItemRepository)Repository).GetItemHistoryLineByItem((IUnitOfWork)ds, itemId).Cast<ISAPIItemHistoryLine>();
        }

        public IEnumerable<ISAPIItemHistoryLine> GetItemHistoryLinesByYearPeriod(IDataSession ds, int itemId, int year, int historyPeriod)
        {
            Authorize();
            return ((IItemRepository)Repository).GetItemHistoryLinesByYearPeriod((IUnitOfWork)ds, itemId, year, historyPeriod).Cast<ISAPIItemHistoryLine>();
        }

        public ISAPIItemHistoryLine GetOrCreateHistoryLinesForItemDate(IDataSession ds, ISAPIItem item, DateTime dateOccurred)
        {
            int period, year;
            var accountingProperties = CompanyFile.AccountingProperties;
            var currentFiscalYear = accountingProperties.CurrentFiscalYear;
            var numberOfPeriods = accountingProperties.LastFiscalMonth;
            // The period and year are always worked out with the 13-period flag off, unlike
            // GetItemBeginningBalance, which lets the caller choose.
            DateUtility.GetFinancialYearAndPeriod(dateOccurred, false, numberOfPeriods, currentFiscalYear, out year, out period);

            // Search for new or existing history line
            var existingNewHistoryLines = item.HistoryLines.Count(l => l.ItemId == item.Id && l.HistoryPeriod == period && l.HistoryYear == year);
            // An unsaved history line already on the item for this year and period takes
            // precedence over the stored ones. This avoids adding a second line for the same
            // period within one session. SingleOrDefault throws if more than one line matches, on
            // either path.
            var itemHistoryLine = (existingNewHistoryLines > 0)
                                      ? (ISAPIItemHistoryLine)item.HistoryLines.Where(l => l.ItemId == item.Id && l.HistoryPeriod == period && l.HistoryYear == year).SingleOrDefault()
                                      : GetItemHistoryLinesByYearPeriod(ds, item.Id, year, period).SingleOrDefault();

            // A new line is attached to the item both through its Item reference and through
            // HistoryLines. A later call in the same session then finds it through the count check
            // above instead of creating another line.
            if (itemHistoryLine == null)
            {
                //No exist history line then create a new history line
                itemHistoryLine = (ISAPIItemHistoryLine)GetNewItemHistoryLine();
                itemHistoryLine.HistoryPeriod = period;
                itemHistoryLine.HistoryYear = year;
                ((ItemHistoryLine)itemHistoryLine).Item = (Item)item;
                item.HistoryLines.Add(itemHistoryLine);
            }

            return itemHistoryLine;
        }
        #endregion

        /// <summary>
        /// Ensures that deletion of this item can succeed
        /// </summary>
        /// <param name="ds">The ds</param>
        /// <param name="itemToDelete">The item To Delete</param>
        /// <returns> validationResults list of validation results.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IItem itemToDelete)
        {
            // All checks run and add their results, so one call can return several blocking codes.
            var validationResults = new List<IValidationResult>();
            
            var item = (ISAPIItem)itemToDelete;
            var baseitem = (Item)itemToDelete;
            var existsAutoBuild = false;

            // The repository comes from the factory for ISAPIItem, not from the Repository
            // property that the other methods use.
            var itemRepository = (IItemRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            // The auto-build and quantity-on-hand checks apply only to items with an inventoried
            // part.
            if (item.InventoriedItem != null)
            {
                if (itemRepository.HasAutoBuildLineForInventoriedItem((IUnitOfWork)ds, item.InventoriedItem.Id))
                {
                    validationResults.Add(
                        new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithAutoBuildChildCollections });
                    existsAutoBuild = true;
                }

                // The quantity is summed across every inventory pool entry. Only a positive total
                // blocks the delete, so a zero or negative total on hand does not.
                var quantity = baseitem.InventoryPool.Sum(i => i.Quantity);
                if (quantity > 0)
                {
                    // The summed quantity is passed as the message parameter so the result can
                    // show how much stock is on hand.
                    var parameters = new object[] { quantity };
                    validationResults.Add(
                        new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteItemWithPositiveQOH, Parameters = parameters });
                }
            }

            var eventHadReceieInventoryByItem = itemRepository.HasReceiveItemEventLineByItem((IUnitOfWork)ds, item.Id);
            var eventHadReceieInventoryTemplateByItem = itemRepository.HasReceiveItemEventLineTemplateByItem((IUnitOfWork)ds, item.Id);

            if (eventHadReceieInventoryByItem || eventHadReceieInventoryTemplateByItem)
            {
                validationResults.Add(
                    new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithReceiveItemEventLineItemRegisterGroup });
            }

            if (baseitem.SaleEventItemLine.Count > 0 || baseitem.PurchaseEventItemLine.Count > 0)
            {
                // Inventoried items that have sale or purchase lines report the same code as the
                // receive-item check. Other items get the general event-line code.
                if (baseitem.IsInventoried)
                {
                    validationResults.Add(new ValidationResult
                        { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithReceiveItemEventLineItemRegisterGroup });    
                }
                else
                {
                    validationResults.Add(new ValidationResult
                    { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithEventLineItemRegisterGroup });  
                }
            }

            if (baseitem.SaleEventItemLineTemplate.Count > 0 || baseitem.PurchaseEventItemLineTemplate.Count > 0)
            {
                validationResults.Add(
                    new ValidationResult
                    { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithEventLineTemplateItemRegister });
            }

            var existsInventoryAdjustment = itemRepository.HasInventoryAdjustmentEventLineByItem((IUnitOfWork)ds, item.Id);
            var existsInventoryAdjustmentTemplate = itemRepository.HasInventoryAdjustmentEventLineTemplateByItem((IUnitOfWork)ds, item.Id);
            if (existsInventoryAdjustment || existsInventoryAdjustmentTemplate)
            {
                validationResults.Add(
                    new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithAdjustmentEventLineItemRegister });
            }
            
            // When the auto-build check above has already reported
            // CannotDeleteSingleItemWithAutoBuildChildCollections, the build-item check is skipped
            // so that code is not added twice.
            if (!existsAutoBuild)
            {
                var existsBuildItem = itemRepository.HasBuildItemEventLineByItem((IUnitOfWork)ds, item.Id);
                var existsBuildItemTemplates = itemRepository.HasBuildItemEventLineTemplateByItem((IUnitOfWork)ds, item.Id);

                if (existsBuildItem || existsBuildItemTemplates)
                {
                    validationResults.Add(
                        new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithAutoBuildChildCollections });
                }
            }
            
            if (baseitem.SaleOrderItemLine.Count > 0 || baseitem.SaleQuoteItemLine.Count > 0
                || baseitem.PurchaseOrderItemLine.Count > 0 || baseitem.PurchaseQuoteItemLine.Count > 0)
            {
                validationResults.Add(new ValidationResult
                    { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithOppsEventLineOrPacke });    
            }
            
            if (baseitem.SaleOrderItemLineTemplate.Count > 0 || baseitem.SaleQuoteItemLineTemplate.Count > 0
                || baseitem.PurchaseOrderItemLineTemplate.Count > 0 || baseitem.PurchaseQuoteItemLineTemplate.Count > 0)
            {
                validationResults.Add(
                    new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithOppsEventLineTemplateItemRegister });    
            }

            var existsInventoryTransaction = baseitem.InventoryTransaction.Count > 0;
            if (existsInventoryTransaction)
            {
                validationResults.Add(new ValidationResult
                    { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithInventoryTransaction });
            }
            
            var existsIRegister = baseitem.ItemRegister.Count > 0;
            var existsIActivity = baseitem.ItemActivity.Count > 0;
            if (existsIRegister || existsIActivity)
            {
                // Registers or activities together with inventory transactions always block the
                // delete, and no activities are removed.
                if (existsInventoryTransaction)
                {
                    validationResults.Add(
                        new ValidationResult
                            {
                                BusinessObject = item,
                                Code = ValidationCodes.CannotDeleteSingleItemWithItemActivitiesToAdjust
                            });
                }
                else
                {
                    // Item activities are deleted here, during validation, but only when no
                    // blocking result has been gathered so far. Any activity that fails to delete
                    // adds a blocking result.
                    if (validationResults.Count == 0 && existsIActivity)
                    {
                        var itemActRep = CompanyFile.Application.CreateService<IIntItemActivityService>(CompanyFile) as ISAPIItemActivityService;
                        if (itemActRep != null)
                        {
                            foreach (var itemAct in itemActRep.GetItemActivitiesByItemId(ds, item.Id))
                            {
                                if (itemActRep.DeleteItem(ds, itemAct) == false)
                                {
                                    validationResults.Add(
                                        new ValidationResult { BusinessObject = item, Code = ValidationCodes.CannotDeleteSingleItemWithReceiveItemEventLineItemRegisterGroup });
                                }
                            }
                        }
                    }

                    // Item registers alone produce only a warning, and only when nothing else has
                    // been reported. OnBeforeItemDelete later deletes those registers.
                    if (validationResults.Count == 0 && existsIRegister)
                    {
                        validationResults.Add(
                            new ValidationResult
                                {
                                    BusinessObject = item,
                                    Code = ValidationCodes.WarningAdjustingItemRegisters,
                                    Severity = Severity.Warning
                                });
                    }
                }
            }

            // Clear the BO references to prevent RRP issues for the validation results
            validationResults.ForEach(x => x.BusinessObject = null);

            return validationResults;
        }

        /// <summary>
        /// This returns an IEnumerable of SAPIItem 
        /// </summary>
        /// <param name="dataSession">DataSession.</param>
        /// <param name="valueId">Id of the CustomValueList of enum type CustomList.</param>
        /// <returns>
        /// All items who has valueId as their custom values.
        /// </returns>
        public IEnumerable<ISAPIItem> GetItemByCustomListValueId(IDataSession dataSession, int valueId)
        {
            var itemQuery = new ItemQuery();
            itemQuery.Add(new CustomListValueCriterion(valueId));
            return ((IItemRepository)Repository).GetItems((IUnitOfWork)dataSession, itemQuery);
        }

        /// <summary>
        /// This returns an IEnumerable of items given an account id
        /// </summary>
        /// <param name="dataSession">DataSession.</param>
        /// <param name="accountId">The account id.</param>
        /// <returns>
        /// All items who has the account type id tied to it
        /// </returns>
        public IEnumerable<ISAPIItem> GetItemByAccountId(IDataSession dataSession, int accountId)
        {
            Authorize();
            return ((IItemRepository)Repository).GetItemByAccountId((IUnitOfWork)dataSession, accountId);
        }

        /// <summary>
        /// GetItemByTaxCodeId
        /// </summary>
        /// <param name="ds">
        /// The ds.
        /// </param>
        /// <param name="taxcodeId">
        /// The taxcode Id.
        /// </param>
        /// <returns>
        /// IEnumerable of item, those element contains the specific taxcode Id
        /// </returns>
        public IEnumerable<ISAPIItem> GetItemByTaxCodeId(IDataSession ds, int? taxcodeId)
        {
            Authorize();
            var itemQuery = new ItemQuery();

            itemQuery.Add(new ItemTaxCodeCriterion(taxcodeId));

            var itemRepository = (IItemRepository)Repository;
            return itemRepository.GetItems((IUnitOfWork)ds, itemQuery);
        }

        /// <summary>
        /// GetItemByTaxCodeId
        /// </summary>
        /// <param name="taxcodeId">
        /// The taxcode Id.
        /// </param>
        /// <returns>
        /// IEnumerable of item, those element contains the specific taxcode Id
        /// </returns>
        public IEnumerable<IItem> GetItemByTaxCodeId(int taxcodeId)
        {
            using (var ds = this.CompanyFile.GetSummaryDataSession())
            {
                // ToListWithCheck materialises the results while the summary session is still
                // open.
                return this.GetItemByTaxCodeId(ds, taxcodeId).ToListWithCheck();    
            }
        }

        /// <summary>
        /// Gets the value of a ICustomField for a specific item
        /// </summary>
        /// <param name="theItem">The item.</param>
        /// <param name="aField">a custom field</param>
        /// <returns>
        /// string representation of the value for the specific ICustomField for the item. Can be expressed in terms of bool, int, string or date
        /// </returns>
        public string GetCustomFieldValueForItem(IItem theItem, ICustomField aField)
        {
            Authorize();
            return ((Item)theItem).ItemCustomFieldValue.Where(l => l.Index == aField.FieldIndex).Select(f => f.Value).FirstOrDefault();
        }

        /// <summary>
        /// RemoveReferenceToLocationForInventoriedItem
        /// </summary>
        /// <param name="dataSession">
        /// The data session.
        /// </param>
        /// <param name="locationId">
        /// The location Id.
        /// </param>
        public void RemoveReferenceToLocationForInventoriedItem(IDataSession dataSession, int locationId)
        {
            var inventoriedItems = this.GetInventoriedItemByLocation(dataSession, locationId);
            foreach (var item in inventoriedItems)
            {
                // Only location references that point at the removed location are cleared, and
                // each item is then updated without validation.
                if (((IItem)item).InventoriedItem.DefaultSellLocationId == locationId)
                {
                    ((IItem)item).InventoriedItem.DefaultSellLocationId = null;
                }

                if (((IItem)item).InventoriedItem.DefaultReceiveLocationId == locationId)
                {
                    ((IItem)item).InventoriedItem.DefaultReceiveLocationId = null;
                }

                this.UpdateItem(dataSession, (IItem)item, false);
            }
        }

        /// <summary>
        /// GetInventoriedItemByLocation
        /// </summary>
        /// <param name="dataSession">
        /// The DataSession.
        /// </param>
        /// <param name="locationId">
        /// The location Id.
        /// </param>
        /// <returns>
        /// Collection of IInventoried Item 
        /// </returns>
        public IEnumerable<ISAPIItem> GetInventoriedItemByLocation(IDataSession dataSession, int locationId)
        {
            Authorize();
            return ((IItemRepository)Repository).GetInventoriedItemByLocation((IUnitOfWork)dataSession, locationId);
        }

        /// <summary>
        /// OnBeforeItemDelete
        /// </summary>
        /// <param name="ds">
        /// The data source.
        /// </param>
        /// <param name="itemToDelete">
        /// The item To Delete.
        /// </param>
        protected override void OnBeforeItemDelete(IDataSession ds, IItem itemToDelete)
        {
            // The image is removed before item registers are deleted. RemoveItemImage submits its
            // own changes, so the image is already gone if a register delete then fails.
            var itemImage = this.GetItemImage(ds, itemToDelete.Id);
            if (itemImage != null)
            {
                this.RemoveItemImage(ds, itemImage);
            }

            // If the register service cannot be created as ISAPIItemRegisterService, no registers
            // are deleted and nothing is submitted here.
            var iRW = this.CompanyFile.Application.CreateService<IIntItemRegisterService>(this.CompanyFile) as ISAPIItemRegisterService;

            if (iRW != null)
            {
                foreach (var iR in iRW.GetItemsByItemId(ds, itemToDelete.Id))
                {
                    // The first register that cannot be deleted stops the loop with a validation
                    // exception. Any registers deleted before it are not submitted by this method.
                    if (iRW.DeleteItem(ds, iR) == false)
                    {
                        throw new HuxleyValidationException(
                            new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.CannotDeleteSingleItemWithReceiveItemEventLineItemRegisterGroup });
                    }
                }

                ((IUnitOfWork)ds).SubmitChanges();
            }
        }

        /// <summary>
        /// UpdateLastPriceForInventoriedItem
        /// </summary>
        /// <param name="ds">
        /// The DataSession.
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <param name="price">
        /// The price.
        /// </param>
        public void UpdateLastPriceForInventoriedItem(IDataSession ds, int itemId, decimal price)
        {
            // The item is assumed to exist and to have an inventoried part. A missing item or part
            // throws when the cast value is used.
            var item = this.GetItemById(ds, itemId);
            ((ISAPIInventoriedItem)item.InventoriedItem).LastPrice = price;
            this.UpdateItemWithNoValidation(ds, item as ISAPIItem);
        }

        /// <summary>
        /// UpdateLastPriceForPurchasedItem
        /// </summary>
        /// <param name="ds">
        /// The DataSession.
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <param name="price">
        /// The price.
        /// </param>
        public void UpdateLastPriceForPurchasedItem(IDataSession ds, int itemId, decimal price)
        {
            // The item is assumed to exist and to have a purchased part.
            var item = this.GetItemById(ds, itemId);
            ((ISAPIPurchasedItem)item.PurchasedItem).LastPurchasedPrice = price;
            this.UpdateItemWithNoValidation(ds, item as ISAPIItem);
        }

        /// <summary>
        /// Gets item's beginning balance
        /// </summary>
        /// <param name="ds">hux datasession object</param>
        /// <param name="itemId">id of item</param>
        /// <param name="asAtDate">date the year starts on</param>
        /// <param name="is13"> flag to tell if period type is 13 or not</param>
        /// <returns>item's beginning balance</returns>
        public decimal GetItemBeginningBalance(IDataSession ds, int itemId, DateTime asAtDate, bool is13)
        {
            var accountingProperties = CompanyFile.AccountingProperties;
            int financialPeriod;
            int financialYear;

            // The 13-period flag chooses how the start date maps to a financial year and period.
            // The repository then works out the balance from both the date and that year and
            // period.
            DateUtility.GetFinancialYearAndPeriod(
                asAtDate,
                is13,
                accountingProperties.LastFiscalMonth,
                accountingProperties.CurrentFiscalYear,
                out financialYear,
                out financialPeriod);

            return ((IItemRepository)Repository).GetItemBeginningBalance((IUnitOfWork)ds, itemId, asAtDate, financialYear, financialPeriod);
        }

        /// <summary>
        /// Is Item Purchased
        /// </summary>
        /// <param name="ds">
        /// The ds
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// bool value.
        /// </returns>
        public bool IsItemPurchased(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).IsItemPurchased((IUnitOfWork)ds, itemId);
        }

        /// <summary>
        /// Is Sold Item
        /// </summary>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// bool value
        /// </returns>
        public bool IsSoldItem(int itemId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return IsSoldItem(ds, itemId);
            }
        }

        /// <summary>
        /// Is Sold Item, added for performance
        /// </summary>
        /// <param name="ds">
        /// The data session.
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// bool value
        /// </returns>
        public bool IsSoldItem(IDataSession ds, int itemId)
        {
            return ((IItemRepository)Repository).IsSoldItem((IUnitOfWork)ds, itemId);
        }

        /// <summary>
        /// Get all the SoldItem have NumberItemsPerSellingUnit value
        /// </summary>
        /// <returns>
        /// Dictionary, Key represents ItemId, Value represents NumberItemsPerSellingUnit
        /// </returns>
        public Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit()
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return GetSoldItemWithNumberItemsPerSellingUnit(ds);
            }
        }

        /// <summary>
        /// Get all the SoldItem have NumberItemsPerSellingUnit value
        /// </summary>
        /// <param name="ds">
        /// The data session.
        /// </param>
        /// <returns>
        /// Dictionary, Key represents ItemId, Value represents NumberItemsPerSellingUnit
        /// </returns>
        public Dictionary<int, double> GetSoldItemWithNumberItemsPerSellingUnit(IDataSession ds)
        {
            return ((IItemRepository)Repository).GetSoldItemWithNumberItemsPerSellingUnit((IUnitOfWork)ds);
        }

        /// <summary>
        /// Set PurchasedItem default base on licence ComplianceRegion
        /// </summary>
        /// <param name="item">The item</param>
        private void SetPurchasedItemDefault(IPurchasedItem item)
        {
            // Only USA defaults standard cost to tax-exclusive. UK and every other region default
            // to tax-inclusive.
            switch (CompanyFile.Licence.ProductProfile.ComplianceRegion)
            {
                case ComplianceRegion.UK:
                    item.StandardCostTaxInclusive = true;
                    break;
                case ComplianceRegion.USA:
                    item.StandardCostTaxInclusive = false;
                    break;
                default:
                    item.StandardCostTaxInclusive = true;
                    break;
            }
        }
    }
}
