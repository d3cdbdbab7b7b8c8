using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Core.General;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IInventoryPoolRepository : IRepository<ISAPIInventoryPool>
    {
        /// <summary>The pools of a type (all pools when the type is null).</summary>
        System.Linq.IQueryable<ISAPIInventoryPool> GetInventoryPoolsByType(IUnitOfWork uow, InventoryPoolType? type);

        ISAPIInventoryPool GetFirstAverageCostPool(IUnitOfWork uow, int itemId, int locationId, decimal? poolCost);

        ISAPIInventoryPool GetFirstNegativePool(IUnitOfWork uow, int itemId, int locationId, decimal? openPoolCost);

        double GetQuantityOnHandByItem(IUnitOfWork uow, int itemId);

        double GetQuantityOnHandByItemAndLocation(IUnitOfWork uow, int itemId, int locationId);

        double GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(VALNEVIK.Huxley.API.Core.IDataSession uow, int itemId, int locationId);

        bool HasOpenInventoryPool(IUnitOfWork uow, InventoryPoolType inventoryPoolType);

        bool HasNegativeInventory(IUnitOfWork uow);

        /// <summary>The pools that the event's inventory transactions moved units of.</summary>
        IEnumerable<ISAPIInventoryPool> GetInventoryPoolsByInventoryTransactionBusinessEventId(IUnitOfWork uow, int businessEventId);

        int GetLocationIdByInventoryPoolId(IUnitOfWork uow, int inventoryPoolId);

        IList<IInventoryPool> GetOpenNormalPool(IUnitOfWork uow);

        IList<IInventoryPool> GetOpenNegativePool(IUnitOfWork uow);
        /// <summary>The units of the item in stock, at every location.</summary>
        decimal GetQuantityOnHandByItem(IDataSession ds, int itemId);

        /// <summary>The value of the item's stock: the total of its inventory transactions.</summary>
        decimal GetCurrentValueByItemId(IDataSession ds, int itemId);

        /// <summary>For each of the items that has stock records: its units in stock and their value.</summary>
        IDictionary<int, CountAndValue> GetCurrentCountAndValueByItemIds(IUnitOfWork uow, IEnumerable<int> itemIds);

        /// <summary>The items of the list that have an open negative pool, which new stock offsets.</summary>
        IDictionary<int, bool> CheckIsAnyNegPoolToOffset(IUnitOfWork uow, IEnumerable<int> itemIds);

    }
}
