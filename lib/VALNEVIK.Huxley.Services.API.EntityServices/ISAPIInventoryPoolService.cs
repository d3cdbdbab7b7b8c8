/*
 * Extends the inventory pool service with queries and changes on the pools of one item. Most
 * members take an int item id, and many also take an int location id. Lookups take an optional
 * decimal? pool cost, creators and decrementers return an ISAPIInventoryPool, and cost queries
 * return decimal amounts.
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
    public interface ISAPIInventoryPoolService : IIntInventoryPoolService, ISAPIBusinessObjectService<IInventoryPool>
    {
        /// <summary>
        /// openPoolCost is nullable, so callers can pass null in place of a cost. This lookup takes
        /// no location id, unlike GetFirstAverageCostPool below.
        /// </summary>
        ISAPIInventoryPool GetFirstAvailableOpenPool(IDataSession ds, decimal? openPoolCost, int itemId);

        ISAPIInventoryPool GetFirstAverageCostPool(IDataSession ds, decimal? poolCost, int itemId, int locationId);

        IEnumerable<ISAPIInventoryPool> GetOpenNegativeInventoryPools(IDataSession ds, decimal? openPoolCost, int itemId);

        /// <summary>
        /// The same query as the overload above, with an added location id so the open negative
        /// pools can be narrowed to one location.
        /// </summary>
        IEnumerable<ISAPIInventoryPool> GetOpenNegativeInventoryPools(IDataSession ds, decimal? openPoolCost, int itemId, int locationId);

        ISAPIInventoryPool GetFirstNegativeOpenPool(IDataSession ds, decimal? openPoolCost, int itemId, int locationId);

        IList<IInventoryPool> GetOpenPoolsForItemId(IDataSession ds, int itemId);

        IInventoryPool GetPoolById(IDataSession ds, int poolId);

        /// <summary>
        /// The quantity-on-hand queries return double. The exception is
        /// GetQuantityOnHandByItemAndLocation, which returns decimal for the same item and location
        /// arguments that GetQuantityOnHandByItemIdAndLocationId takes.
        /// </summary>
        double GetQuantityOnHandByItemId(IDataSession ds, int itemId);

        double GetQuantityOnHandByItemIdAndLocationId(IDataSession ds, int itemId, int locationId);

        double GetQuantityOnHandForPurchases(IDataSession ds, int itemId);

        decimal GetQuantityOnHandByItemAndLocation(IDataSession ds, int itemId, int locationId);

        /// <summary>
        /// Each known-cost, receive-items and negative-inventory creator comes in two overloads,
        /// one without and one with a trailing int locationId. CreateRevaluePool exists only with a
        /// location and takes a decimal cost adjustment instead of a count.
        /// </summary>
        ISAPIInventoryPool CreateKnownCostPool(IDataSession ds, double numItems, int itemId, decimal costPerItem);

        ISAPIInventoryPool CreateKnownCostPool(IDataSession ds, double numItems, int itemId, decimal costPerItem, int locationId);

        ISAPIInventoryPool CreateRevaluePool(IDataSession ds, decimal costAdjustment, int itemId, int locationId);

        ISAPIInventoryPool CreateReceiveItemsPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem);

        ISAPIInventoryPool CreateReceiveItemsPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem, int locationId);

        ISAPIInventoryPool CreateNegativeInventoryPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem);

        ISAPIInventoryPool CreateNegativeInventoryPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem, int locationId);

        /// <summary>
        /// The three Decrement overloads differ in how the pool is named. The first uses the item
        /// id alone, the second uses cost, item and location, and the third takes an
        /// ISAPIInventoryPool the caller already holds together with an explicit average cost.
        /// </summary>
        ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, int itemId, double quantity);

        ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, decimal? openPoolCost, int itemId, double quantity, int locationId);

        ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, ISAPIInventoryPool pool, double quantity, decimal averageCost);

        ISAPIInventoryPool DecrementReceiveOrNegativePool(IDataSession ds, ISAPIInventoryPool pool, double quantity);

        decimal GetOnHandAverageCostForInventoriedItemId(IDataSession ds, int itemId);

        decimal GetCurrentValueOnHandForItem(IDataSession ds, int itemId);

        decimal GetLastOrStandardCostForItem(IDataSession ds, int itemId);

        decimal GetAverageOrLastKnownCostForItem(IDataSession ds, int itemId);
    }
}
