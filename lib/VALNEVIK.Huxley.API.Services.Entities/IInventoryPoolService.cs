/*
 * Declares the inventory pool contract on top of IBusinessObjectService<IInventoryPool>: choosing
 * a pool from a caller-supplied list of ISAPIInventoryPool, lookups by pool, item and location id,
 * on-hand quantity and value queries, and pool creation calls that return an int. Most quantity
 * queries return double, but GetQuantityOnHandForPurchasesAndAdjustmentsByLocation and
 * GetQuantityOnHandByItemAndLocation return decimal, so callers that mix them must convert.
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
    public interface IInventoryPoolService : IBusinessObjectService<IInventoryPool>
    {
        /// <summary>
        /// Selects from the caller's poolList and returns a single pool; poolCost is decimal?, so a
        /// null cost can be passed alongside the item and location ids.
        /// </summary>
        ISAPIInventoryPool GetFirstAverageCostPoolFromList(IEnumerable<ISAPIInventoryPool> poolList, decimal? poolCost, int itemId, int locationId);

        ISAPIInventoryPool GetFirstNegativeOpenPool(IEnumerable<ISAPIInventoryPool> poolList, decimal? openPoolCost, int itemId, int locationId);

        IList<IInventoryPool> GetOpenPoolsForItemId(int itemId);

        IInventoryPool GetPoolById(int poolId);

        double GetQuantityOnHandByItem(int itemId);

        /// <summary>
        /// Takes the same item and location ids as GetQuantityOnHandByItemAndLocation but returns
        /// double where that one returns decimal.
        /// </summary>
        double GetQuantityOnHandByItemIdAndLocationId(int itemId, int locationId);

        double GetQuantityOnHandForPurchasesAndAdjustments(int itemId);

        decimal GetCurrentValueOnHandForPurchasesAndAdjustments(int itemId);

        double GetQuantityOnHandForReceiveItems(int itemId);

        decimal GetCurrentValueOnHandForReceiveItems(int itemId);

        double GetQuantityOnHandForNegativeSales(int itemId);

        decimal GetCurrentValueOnHandForNegativeSales(int itemId);

        decimal GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(int itemId, int locationId);

        decimal GetQuantityOnHandByItemAndLocation(int itemId, int locationId);

        /// <summary>
        /// Each Create overload pair differs only by a trailing locationId; the item count is a
        /// double while the per-item cost is a decimal, and each call returns an int.
        /// </summary>
        int CreateKnownCostPool(double numItems, int itemId, decimal costPerItem);

        int CreateKnownCostPool(double numItems, int itemId, decimal costPerItem, int locationId);

        int CreateReceiveItemsPool(double numItems, int itemId, decimal estimatedCostPerItem);

        int CreateReceiveItemsPool(double numItems, int itemId, decimal estimatedCostPerItem, int locationId);

        int CreateNegativeInventoryPool(double numItems, int itemId, decimal estimatedCostPerItem);

        int CreateNegativeInventoryPool(double numItems, int itemId, decimal estimatedCostPerItem, int locationId);

        decimal GetCurrentValueOnHandForItem(int itemId);

        decimal GetAverageOrLastKnownCostForItem(int itemId);

        decimal GetOnHandAverageCostForInventoriedItemId(int inventoriedItemId);

        /// <summary>
        /// Takes only an InventoryPoolType, with no item or location id among its parameters.
        /// </summary>
        bool HasOpenInventoryPool(InventoryPoolType inventoryPoolType);

        bool HasNegativeInventory();

        int GetLocationIdByInventoryPoolId(int invPoolId);

        IList<IInventoryPool> GetOpenNormalPool();

        IList<IInventoryPool> GetOpenNegativePool();
    }
}
