/*
 * Reads inventory pools and inventory transactions to answer stock questions: quantities on hand,
 * open pools to draw from, and the value per item. Pools are filtered by item, location, type and
 * open state, and they are ordered by RecordID, so the first result is the oldest pool. Quantities
 * and amounts are summed in memory after AsEnumerable. The methods that read transactions cast the
 * session to HuxleyDataContext, so the session must be of that type at run time. None of these
 * methods changes data.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Core.General;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The inventory pools; pools are used up oldest first (in the order they were made).
    /// </summary>
    public class InventoryPoolRepository : RepositoryBase<InventoryPool, ISAPIInventoryPool>, IInventoryPoolRepository
    {
        public IQueryable<ISAPIInventoryPool> GetInventoryPoolsByType(IUnitOfWork uow, InventoryPoolType? type)
        {
            // A null type returns every pool; the query stays deferred until the caller enumerates
            // it.
            var pools = Table(uow).AsQueryable();
            if (type != null)
            {
                pools = pools.Where(p => p.PoolType == type.Value);
            }
            return pools.OrderBy(p => p.RecordID);
        }

        public ISAPIInventoryPool GetFirstAverageCostPool(IUnitOfWork uow, int itemId, int locationId, decimal? poolCost)
        {
            var pools = OpenPools(uow, itemId, locationId, InventoryPoolType.InventoryPurchaseOrAdjustment);
            // When a cost is given, only a pool with exactly that ActualCost is returned, and null
            // if none has it; there is no fallback to another cost.
            return poolCost != null ? pools.FirstOrDefault(p => p.ActualCost == poolCost.Value) : pools.FirstOrDefault();
        }

        /// <summary>The first open negative pool, of the cost when one has it, else of any cost.</summary>
        public ISAPIInventoryPool GetFirstNegativePool(IUnitOfWork uow, int itemId, int locationId, decimal? openPoolCost)
        {
            var pools = OpenPools(uow, itemId, locationId, InventoryPoolType.InventoryNegativeSale);
            // Example: open negative pools costing 5.00 and then 4.50, with openPoolCost 4.50,
            // return the 4.50 pool; with 4.00 the first search gives null and the ?? falls back to
            // the oldest pool, the 5.00 one.
            return (openPoolCost != null ? pools.FirstOrDefault(p => p.ActualCost == openPoolCost.Value) : null) ?? pools.FirstOrDefault();
        }

        public double GetQuantityOnHandByItem(IUnitOfWork uow, int itemId)
        {
            // Counts pools of every type and location, closed or open; an item with no pools gives
            // 0.
            return Table(uow).Where(p => p.ItemId == itemId).Select(p => p.Quantity).AsEnumerable().Sum();
        }

        public double GetQuantityOnHandByItemAndLocation(IUnitOfWork uow, int itemId, int locationId)
        {
            return Table(uow).Where(p => p.ItemId == itemId && p.LocationId == locationId).Select(p => p.Quantity).AsEnumerable().Sum();
        }

        public double GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(IDataSession uow, int itemId, int locationId)
        {
            // Unlike GetQuantityOnHandByItemAndLocation, this leaves out closed pools and
            // negative-sale pools.
            return Table(uow).Where(p => p.ItemId == itemId && p.LocationId == locationId
                    && p.PoolType == InventoryPoolType.InventoryPurchaseOrAdjustment && !p.IsClosed)
                .Select(p => p.Quantity).AsEnumerable().Sum();
        }

        public bool HasOpenInventoryPool(IUnitOfWork uow, InventoryPoolType inventoryPoolType)
        {
            // An open pool that holds zero units does not count.
            return Table(uow).Any(p => p.PoolType == inventoryPoolType && !p.IsClosed && p.Quantity != 0);
        }

        public IEnumerable<ISAPIInventoryPool> GetInventoryPoolsByInventoryTransactionBusinessEventId(IUnitOfWork uow, int businessEventId)
        {
            var poolIds = ((DataAccessLayer.HuxleyDataContext)uow).GetTable<InventoryTransaction>()
                .Where(t => t.BusinessEventId == businessEventId).Select(t => t.InventoryPoolId).Distinct().ToList();
            return Table(uow).Where(p => poolIds.Contains(p.RecordID)).ToList();
        }

        public bool HasNegativeInventory(IUnitOfWork uow)
        {
            return HasOpenInventoryPool(uow, InventoryPoolType.InventoryNegativeSale);
        }

        public int GetLocationIdByInventoryPoolId(IUnitOfWork uow, int inventoryPoolId)
        {
            // A pool id that does not exist gives 0, the default of int.
            return Table(uow).Where(p => p.RecordID == inventoryPoolId).Select(p => p.LocationId).FirstOrDefault();
        }

        public IList<IInventoryPool> GetOpenNormalPool(IUnitOfWork uow)
        {
            // Oldest first; open pools with zero quantity are left out, whereas OpenPools keeps
            // them.
            return Table(uow).Where(p => p.PoolType == InventoryPoolType.InventoryPurchaseOrAdjustment && !p.IsClosed && p.Quantity != 0)
                .OrderBy(p => p.RecordID).Cast<IInventoryPool>().ToList();
        }

        public IList<IInventoryPool> GetOpenNegativePool(IUnitOfWork uow)
        {
            return Table(uow).Where(p => p.PoolType == InventoryPoolType.InventoryNegativeSale && !p.IsClosed && p.Quantity != 0)
                .OrderBy(p => p.RecordID).Cast<IInventoryPool>().ToList();
        }

        /// <summary>
        /// Ordered by RecordID, so FirstOrDefault on the returned list takes the oldest pool; the
        /// list is a snapshot taken at the call.
        /// </summary>
        private static IEnumerable<InventoryPool> OpenPools(IUnitOfWork uow, int itemId, int locationId, InventoryPoolType type)
        {
            // The query reads the saved rows, so a pool that this unit of work has used up is left out in memory too.
            return Table(uow).Where(p => !p.IsClosed && p.ItemId == itemId && p.LocationId == locationId && p.PoolType == type)
                .OrderBy(p => p.RecordID).AsEnumerable().Where(p => !p.IsClosed).ToList();
        }

        public decimal GetQuantityOnHandByItem(IDataSession ds, int itemId)
        {
            // The double total is converted only after summing; a total outside decimal's range,
            // or NaN, throws OverflowException on the cast.
            return (decimal)Table(ds).Where(p => p.ItemId == itemId).Select(p => p.Quantity).AsEnumerable().Sum();
        }

        public decimal GetCurrentValueByItemId(IDataSession ds, int itemId)
        {
            // Sums TotalAmount over every inventory transaction of the item, with no filter on
            // location or pool.
            return ((DataAccessLayer.HuxleyDataContext)ds).GetTable<InventoryTransaction>()
                .Where(t => t.ItemId == itemId).AsEnumerable().Sum(t => t.TotalAmount);
        }

        /// <summary>The units are what the item's pools hold; the value is the total of its inventory transactions.</summary>
        public IDictionary<int, CountAndValue> GetCurrentCountAndValueByItemIds(IUnitOfWork uow, IEnumerable<int> itemIds)
        {
            var ids = itemIds.Distinct().ToList();
            var counts = Table(uow).Where(p => ids.Contains(p.ItemId)).Select(p => new { p.ItemId, p.Quantity }).AsEnumerable()
                .GroupBy(p => p.ItemId).ToDictionary(g => g.Key, g => g.Sum(p => p.Quantity));
            var values = ((DataAccessLayer.HuxleyDataContext)uow).GetTable<InventoryTransaction>()
                .Where(t => ids.Contains(t.ItemId)).AsEnumerable()
                .GroupBy(t => t.ItemId).ToDictionary(g => g.Key, g => g.Sum(t => t.TotalAmount));
            // Example: item 7 with pools of 3 and 2 units and no transactions gives Count 5 and
            // Value 0; item 9 with only transactions totalling 40 gives Count 0 and Value 40; an
            // id with neither has no entry.
            return counts.Keys.Union(values.Keys).ToDictionary(id => id, id => new CountAndValue
            {
                Count = counts.TryGetValue(id, out var count) ? count : 0,
                Value = values.TryGetValue(id, out var value) ? value : 0m
            });
        }

        public IDictionary<int, bool> CheckIsAnyNegPoolToOffset(IUnitOfWork uow, IEnumerable<int> itemIds)
        {
            var ids = itemIds.Distinct().ToList();
            // Only items with an open negative pool holding a nonzero quantity get a key, always
            // set to true; other items are missing rather than false, so callers need TryGetValue
            // or ContainsKey.
            return Table(uow).Where(p => ids.Contains(p.ItemId) && p.PoolType == InventoryPoolType.InventoryNegativeSale && !p.IsClosed && p.Quantity != 0)
                .Select(p => p.ItemId).Distinct().ToList().ToDictionary(id => id, id => true);
        }
    }
}
