/*
 * Tracks inventory pools, each holding a quantity and a per-unit cost for one item at one
 * location, in three kinds: purchase-or-adjustment pools that feed the average cost,
 * purchase-order (receive items) pools, and negative sale pools. Create methods take a new entity
 * from the repository, fill its fields and insert it; only purchase-or-adjustment pools also push
 * the quantity and cost to the item service so it can update the average cost. Decrementing takes
 * the whole quantity from one chosen pool, closes it when it reaches exactly zero, and falls back
 * to a new negative sale pool priced at the item's last cost when no average-cost pool is found.
 * Valuation sums quantity times actual cost over open pools of a type. Many operations come in
 * pairs: the overload without a session opens its own unit of work or summary session and, for
 * writes, submits before returning the new Id, while the session overload leaves submission to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Extensions;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Entities
{
	/// <summary>
	/// Bound to the internal endpoint contract and registered as the IInventoryPoolService
	/// implementation for one product code and compliance region profile.
	/// </summary>
	[EndpointContract(typeof(IIntInventoryPoolService))]
	[RegisterProfiledType(typeof(IInventoryPoolService), ProductCode.BankingPremier, ComplianceRegion.Australassia)]
	public class InventoryPoolService : BusinessObjectService<IInventoryPool, ISAPIInventoryPool>,
		ISAPIInventoryPoolService,
		IInventoryPoolService, IIntInventoryPoolService
	{
		/// <summary>
		/// A null type is passed straight to the repository; GetOpenPoolsForItemId does this and
		/// filters only by item, quantity and closed flag. Callers add Where clauses to the
		/// returned IQueryable before ToList, so those filters compose onto the repository query.
		/// </summary>
		private IQueryable<ISAPIInventoryPool> GetInventoryPools(IDataSession dataSession, InventoryPoolType? type)
		{
			return ((IInventoryPoolRepository)Repository).GetInventoryPoolsByType((IUnitOfWork)dataSession, type);
		}

		/// <summary>
		/// Cached item service, created on first use of ItemService and reused for the life of this
		/// instance; the cost and recalculation helpers below create a new service on each call
		/// instead.
		/// </summary>
		private ISAPIItemService _itemService;
		protected ISAPIItemService ItemService { get { return _itemService ?? (_itemService = (ISAPIItemService) CompanyFile.Application.CreateService<IItemService>(CompanyFile)); } }

		public InventoryPoolService(ICompanyFile cf) : base(cf)
		{}

		/// <summary>
		/// unitCount is signed: CreateKnownCostPool passes the positive pool quantity, while
		/// DecrementPool passes the negated amount, so taking 3 units sends -3 with the supplied
		/// cost.
		/// </summary>
		private void RecalculateAverageCostForItem(IDataSession ds, int itemId, double unitCount, decimal unitCost)
		{
			var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
			((ISAPIItemService)itemService).UpdateAverageCostForOutstandingPurchasesAndAdjustments(ds, itemId, unitCount, unitCost);
		}

		/// <summary>
		/// Resolved on every call through the location service; every overload that omits a
		/// location id uses this value.
		/// </summary>
		private int GetDefaultLocationId(IDataSession ds)
		{
			var locationService = CompanyFile.Application.CreateService<ISAPILocationService>(CompanyFile);
			return locationService.GetDefaultLocationId(ds);
		}

		/// <summary>
		/// Searches average-cost pools at the default location only, with the cost match left to
		/// the repository.
		/// </summary>
		public ISAPIInventoryPool GetFirstAvailableOpenPool(IDataSession ds, decimal? openPoolCost, int itemId)
		{
			return GetFirstAverageCostPool(ds, openPoolCost, itemId, GetDefaultLocationId(ds));
		}

		/// <summary>
		/// Fallback when no average-cost pool is found: a negative sale pool with quantity 0 at the
		/// item's last cost is inserted into the same session. The caller then subtracts the sold
		/// quantity from it, so selling 5 with no pool leaves an open pool at -5.
		/// </summary>
		private ISAPIInventoryPool GetPoolToDecrementOrCreateNegativePool(IDataSession ds, decimal? openPoolCost, int itemId, int locationId)
		{
			var pool = GetFirstAverageCostPool(ds, openPoolCost, itemId, locationId);
			return pool ?? CreateNegativeInventoryPool(ds, 0, itemId, GetLastCostForItem(ds, itemId), locationId);
		}

		/// <summary>
		/// poolCost, null or not, is forwarded unchanged to the repository, which decides how it
		/// narrows the match.
		/// </summary>
		public ISAPIInventoryPool GetFirstAverageCostPool(IDataSession ds, decimal? poolCost, int itemId, int locationId)
		{
			return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.IInventoryPoolRepository)Repository).GetFirstAverageCostPool((IUnitOfWork)ds, itemId, locationId, poolCost);
		}

		/// <summary>
		/// In-memory counterpart of the repository query: keeps open purchase-or-adjustment pools
		/// for the item and location in the order AsOrderedList gives. With a cost, only an exact
		/// ActualCost match is returned and null otherwise, with no fallback to a pool at another
		/// cost.
		/// </summary>
		public ISAPIInventoryPool GetFirstAverageCostPoolFromList(IEnumerable<ISAPIInventoryPool> poolList, decimal? poolCost, int itemId, int locationId)
		{
			var pool = poolList.AsOrderedList().Where(pools => !pools.IsClosed && pools.ItemId == itemId && pools.LocationId == locationId && pools.PoolType == InventoryPoolType.InventoryPurchaseOrAdjustment);

						if (poolCost != null)
								return pool.FirstOrDefault(p => p.ActualCost == poolCost.Value);

						return pool.FirstOrDefault();
		}


		/// <summary>
		/// Same query fixed to the default location.
		/// </summary>
		public IEnumerable<ISAPIInventoryPool> GetOpenNegativeInventoryPools(IDataSession ds, decimal? openPoolCost, int itemId)
		{
			return GetOpenNegativeInventoryPools(ds, openPoolCost, itemId, GetDefaultLocationId(ds));
		}

		/// <summary>
		/// Returns a deferred query; each enumeration runs it again against the session. A null
		/// cost matches negative sale pools at any cost.
		/// </summary>
		public IEnumerable<ISAPIInventoryPool> GetOpenNegativeInventoryPools(IDataSession ds, decimal? openPoolCost, int itemId, int locationId)
		{
			var openPools = GetInventoryPools(ds, InventoryPoolType.InventoryNegativeSale).Where(pools => pools.IsClosed == false && pools.ItemId == itemId && pools.LocationId == locationId);

			if (openPoolCost != null)
				openPools = openPools.Where(pools => pools.ActualCost == openPoolCost);
			
			return openPools;
		}

		/// <summary>
		/// A requested cost is preferred but not required: with open pools at 10 and 12 and a
		/// request for 11, no pool matches, so the first pool in list order is returned. Only a
		/// list with no open negative pool for the item and location gives null.
		/// </summary>
		public ISAPIInventoryPool GetFirstNegativeOpenPool(IEnumerable<ISAPIInventoryPool> poolList, decimal? openPoolCost, int itemId, int locationId)
		{
			var openPools = poolList.Where(pools => !pools.IsClosed && pools.ItemId == itemId && pools.LocationId == locationId && pools.PoolType == InventoryPoolType.InventoryNegativeSale);
			//If an open balance cost has been specified then we need to match those costs specifically first:
			if (openPoolCost != null && openPools.Count(p => p.ActualCost == openPoolCost.Value) > 0)
			{
				openPools = openPools.Where(pools => pools.ActualCost == openPoolCost);
			}
			return openPools.FirstOrDefault();
		}
		/// <summary>
		/// Database-side lookup; the item, location and cost are passed to the repository as given.
		/// </summary>
		public ISAPIInventoryPool GetFirstNegativeOpenPool(IDataSession ds, decimal? openPoolCost, int itemId, int locationId)
		{
			return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.IInventoryPoolRepository)Repository).GetFirstNegativePool((IUnitOfWork)ds, itemId, locationId, openPoolCost);
		}

		/// <summary>
		/// The inner overload builds the list before this using block disposes the session, so the
		/// result stays usable afterwards.
		/// </summary>
		public IList<IInventoryPool> GetOpenPoolsForItemId(int itemId)
		{
			using (var ses = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetOpenPoolsForItemId(ses, itemId);
			}
		}
		
		/// <summary>
		/// Pools with zero quantity are dropped in the query even when not closed, so the closed
		/// revalue pools never appear. The IsClosed check runs on the materialised list after the
		/// first ToList.
		/// </summary>
		public IList<IInventoryPool> GetOpenPoolsForItemId(IDataSession ds, int itemId)
		{
			Authorize();
			var openPools =
				GetInventoryPools(ds, null).Where(
					pools => pools.ItemId == itemId && pools.Quantity != 0).ToList().Where(p=>!p.IsClosed);

			return openPools.Cast<IInventoryPool>().ToList();
		}

		/// <summary>
		/// A null locationId spans all locations. Authorize runs before any query, and the IsClosed
		/// filter again runs in memory after materialisation.
		/// </summary>
		private IList<ISAPIInventoryPool> GetOpenPoolsForItemIdAndType(IDataSession ds, int itemId, int? locationId, InventoryPoolType poolType)
		{
			Authorize();
			var openPools =
				GetInventoryPools(ds, poolType).Where(
					pools => pools.ItemId == itemId && pools.Quantity != 0);

			if (locationId != null)
			{
				openPools = openPools.Where(pool => pool.LocationId == locationId);
			}
			return openPools.ToList().Where(p =>!p.IsClosed).ToList();
		}

		public IInventoryPool GetPoolById(int poolId)
		{
			using (var ses = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetPoolById(ses, poolId);
			}
		}
		/// <summary>
		/// Reads through a repository obtained from the factory rather than the Repository
		/// property, after Authorize.
		/// </summary>
		public IInventoryPool GetPoolById(IDataSession ds, int poolId)
		{
			Authorize();
			return CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>().GetItemById((IUnitOfWork)ds, poolId);
		}

		/// <summary>
		/// Uses a summary data session rather than a unit of work, as the other quantity and value
		/// wrappers here do.
		/// </summary>
		public double GetQuantityOnHandByItem(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				return GetQuantityOnHandByItemId(ses, itemId);
			}
		}

		public double GetQuantityOnHandByItemId(IDataSession ds, int itemId)
		{
			return ((IInventoryPoolRepository)Repository).GetQuantityOnHandByItem((IUnitOfWork)ds, itemId);
		}
		
		public double GetQuantityOnHandByItemIdAndLocationId(int itemId, int locationId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				return GetQuantityOnHandByItemIdAndLocationId(ses, itemId, locationId);
			}
		}

		public double GetQuantityOnHandByItemIdAndLocationId(IDataSession ds, int itemId, int locationId)
		{
			return ((IInventoryPoolRepository)Repository).GetQuantityOnHandByItemAndLocation((IUnitOfWork)ds, itemId, locationId);
		}

		public double GetQuantityOnHandForPurchasesAndAdjustments(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				return GetQuantityOnHandForPurchases(ses, itemId);
			}
		}

		/// <summary>
		/// Delegates to the item service with its flag false; no pools are read in this class for
		/// this figure.
		/// </summary>
		public double GetQuantityOnHandForPurchases(IDataSession ds, int itemId)
		{
			return ItemService.GetOnHandQuantityForPurchasesAndAdjustments(ds, itemId, false);
		}

		public decimal GetCurrentValueOnHandForPurchasesAndAdjustments(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				return GetCurrentValueOnHandForPurchasesAndAdjustments(ses, itemId);
			}
		}

		//Average cost positive inventory value calculation - for stock take
		private decimal GetCurrentValueOnHandForPurchasesAndAdjustments(IDataSession ds, int itemId)
		{
			return ItemService.GetCurrentValueOnHandForPurchasesAndAdjustments(ds, itemId, false);
		}

		/// <summary>
		/// Sums open, non-zero pools of one type at one location; an empty list gives 0. Negative
		/// sale pools hold negative quantities, so pools at -3 and -2 give -5.
		/// </summary>
		private double GetQuantityOnHandForPoolType(IDataSession ds, int itemId, int locationId, InventoryPoolType poolType)
		{
			var pools = GetOpenPoolsForItemIdAndType(ds, itemId, locationId, poolType);
			
			double curQty = 0;
			if (pools.Count() > 0)
			{
				foreach (var pool in pools)
				{
					//Add up pool qty
					curQty += pool.Quantity;
				}
			}

			return curQty;
		}

		//Receive items quantity on hand calculation
		public double GetQuantityOnHandForReceiveItems(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				//Until stock-transfer between locations in the UI is complete, receive inventory items are always in the default location
				return GetQuantityOnHandForReceiveItems(ses, itemId, GetDefaultLocationId(ses));
			}
		}
		//Receive items quantity on hand calculation
		private double GetQuantityOnHandForReceiveItems(IDataSession ds, int itemId, int locationId)
		{
			return GetQuantityOnHandForPoolType(ds, itemId, locationId, InventoryPoolType.InventoryPurchaseOrder);
		}

		///<summary>
		///Get value of outstanding purchase orders at value on receipt.
		///Used for inventory valuation on the populated summary file.
		///</summary>
		public decimal GetCurrentValueOnHandForReceiveItems(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			return GetCurrentValueOnHandForReceiveItems(ses, itemId);
		}

		///<summary>
		///Get value of outstanding purchase orders at value on receipt.
		///Used for inventory valuation on the populated summary file.
		///</summary>
		private decimal GetCurrentValueOnHandForReceiveItems(IDataSession ds, int itemId)
		{
			return GetCurrentValueOnHandForPoolType(ds, itemId, InventoryPoolType.InventoryPurchaseOrder);
		}

		/// <summary>
		/// No location filter, so every location counts. Each pool adds Quantity times ActualCost:
		/// 2.5 units at 4.00 add 10.00, and a negative pool of -3 at 5.00 adds -15.00. A double too
		/// large for decimal makes the cast throw OverflowException.
		/// </summary>
		private decimal GetCurrentValueOnHandForPoolType(IDataSession ds, int itemId, InventoryPoolType poolType)
		{
			var pools = GetOpenPoolsForItemIdAndType(ds, itemId, null, poolType);

			decimal r = 0;
			if (pools.Count > 0)
			{
				foreach (var pool in pools)
				{
					r += (decimal)pool.Quantity * pool.ActualCost;
				}
			}
			return r;
		}

		/// <summary>
		/// The quantity is limited to the default location, while the matching value method below
		/// sums negative pools across all locations.
		/// </summary>
		public double GetQuantityOnHandForNegativeSales(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
				//Until stock-transfer between locations in the UI is complete, negative sales are always recorded in the default location
				return GetQuantityOnHandForNegativeSales(ses, itemId);
		}

		private double GetQuantityOnHandForNegativeSales(IDataSession ds, int itemId)
		{
			return GetQuantityOnHandForPoolType(ds, itemId, GetDefaultLocationId(ds), InventoryPoolType.InventoryNegativeSale);
		}

		///<summary>
		///Get value of outstanding sales at value on sale.
		///Used for inventory valuation on the populated summary file.
		///</summary>
		public decimal GetCurrentValueOnHandForNegativeSales(int itemId)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			return GetCurrentValueOnHandForNegativeSales(ses, itemId);
		}

		///<summary>
		///Get value of outstanding sales at value on sale.
		///Used for inventory valuation on the populated summary file.
		///</summary>
		private decimal GetCurrentValueOnHandForNegativeSales(IDataSession ds, int itemId)
		{
			return GetCurrentValueOnHandForPoolType(ds, itemId, InventoryPoolType.InventoryNegativeSale);
		}

		/// <summary>
		/// Calculate the current quantity on hand for item with pools that support average cost calcualtion - purchases, revalues and positive adjustments.
		/// </summary>
		/// <param name="itemId">AccountID representing the Item we are checking</param>
		/// <param name="locationId">Id of the Location</param>
		/// <returns>decimal</returns>
		public decimal GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(int itemId, int locationId)
		{
			using (var ses = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(ses, itemId, locationId);
			}
		}

		/// <summary>
		/// The repository returns a double, cast here to decimal.
		/// </summary>
		public decimal GetQuantityOnHandByItemAndLocation(IDataSession ds, int itemId, int locationId)
		{
			return (decimal)((IInventoryPoolRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>()).GetQuantityOnHandByItemAndLocation((IUnitOfWork)ds, itemId, locationId);
		}

		public decimal GetQuantityOnHandByItemAndLocation(int itemId, int locationId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetQuantityOnHandByItemAndLocation(ds, itemId, locationId);
			}
		}

		private decimal GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(IUnitOfWork ds, int itemId, int locationId)
		{
			return (decimal)((IInventoryPoolRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>()).GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(ds, itemId, locationId);
		}

		//Create general (normal) Inventory Pool (with known cost)
		public int CreateKnownCostPool(double numItems, int itemId, decimal costPerItem)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateKnownCostPool(ds, numItems, itemId, costPerItem);
				((ISubmittableContext)ds).SubmitChanges();

				return pool.Id;
			}
		}
		public ISAPIInventoryPool CreateKnownCostPool(IDataSession ds, double numItems, int itemId, decimal costPerItem)
		{
			return CreateKnownCostPool(ds, numItems, itemId, costPerItem, GetDefaultLocationId(ds));
		}

		/// <summary>
		/// Same as above but at a given location, with its own unit of work submitted before
		/// returning the Id.
		/// </summary>
		public int CreateKnownCostPool(double numItems, int itemId, decimal costPerItem, int locationId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateKnownCostPool(ds, numItems, itemId, costPerItem, locationId);
				((ISubmittableContext)ds).SubmitChanges();

				return pool.Id;
			}
		}

		public ISAPIInventoryPool CreateKnownCostPool(IDataSession ds, double numItems, int itemId, decimal costPerItem, int locationId)
		{
			return CreateKnownCostPool(ds, numItems, false, itemId, costPerItem, locationId);
		}
	
		/// <summary>
		/// Authorize runs first, then the entity is filled and the item service updates the average
		/// cost before the insert. Revalue pools come through here closed with zero quantity, so
		/// only the cost reaches the recalculation.
		/// </summary>
		private ISAPIInventoryPool CreateKnownCostPool(IDataSession ds, double numItems, bool isClosed, int itemId, decimal costPerItem, int locationId)
		{
			Authorize();

			var repository = CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

			var pool = repository.GetNewItem();
			pool.ItemId = itemId;
			pool.ActualCost = costPerItem;
			pool.IsClosed = isClosed;
			pool.LocationId = locationId;
			pool.PoolType = InventoryPoolType.InventoryPurchaseOrAdjustment;
			pool.Quantity = numItems;

			//recalculate average cost
			RecalculateAverageCostForItem(ds, itemId, numItems, costPerItem);

			repository.Insert((IUnitOfWork)ds, pool);

			return pool;
		}
		//Create known cost revalue pool (closed)
		public ISAPIInventoryPool CreateRevaluePool(IDataSession ds, decimal costAdjustment, int itemId, int locationId)
		{
			return CreateKnownCostPool(ds, 0, true, itemId, costAdjustment, locationId);
		}

		//Create receive items Inventory Pool
		public int CreateReceiveItemsPool(double numItems, int itemId, decimal estimatedCostPerItem)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateReceiveItemsPool(ds, numItems, itemId, estimatedCostPerItem);
				((ISubmittableContext)ds).SubmitChanges();

				return pool.Id;
			}
		}
		//Create receive items Inventory Pool
		public ISAPIInventoryPool CreateReceiveItemsPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem)
		{
			return CreateReceiveItemsPool(ds, numItems, itemId, estimatedCostPerItem, GetDefaultLocationId(ds));
		}

		//Create receive items Inventory Pool
		public int CreateReceiveItemsPool(double numItems, int itemId, decimal estimatedCostPerItem, int locationId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateReceiveItemsPool(ds, numItems, itemId, estimatedCostPerItem, locationId);
				((ISubmittableContext)ds).SubmitChanges();

				return pool.Id;
			}
		}
		//Create receive items Inventory Pool
		public ISAPIInventoryPool CreateReceiveItemsPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem, int locationId)
		{
			Authorize();

			var repository = CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

			var pool = repository.GetNewItem();
			pool.ItemId = itemId;
			pool.ActualCost = estimatedCostPerItem;
			pool.IsClosed = false;
			pool.LocationId = locationId;
			pool.PoolType = InventoryPoolType.InventoryPurchaseOrder;
			pool.Quantity = numItems;

			repository.Insert((IUnitOfWork)ds, pool);

			return pool;
		}

		//Create sale (negative) pool
		public int CreateNegativeInventoryPool(double numItems, int itemId, decimal estimatedCostPerItem)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateNegativeInventoryPool(ds, numItems, itemId, estimatedCostPerItem);
				((ISubmittableContext)ds).SubmitChanges();
	
				return pool.Id;
			}
		}

		//Create sale (negative) pool
		public ISAPIInventoryPool CreateNegativeInventoryPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem)
		{
			return CreateNegativeInventoryPool(ds, numItems, itemId, estimatedCostPerItem, GetDefaultLocationId(ds));
		}

		//Create sale (negative) pool
		public int CreateNegativeInventoryPool(double numItems, int itemId, decimal estimatedCostPerItem, int locationId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				var pool = CreateNegativeInventoryPool(ds, numItems, itemId, estimatedCostPerItem, locationId);
				((ISubmittableContext)ds).SubmitChanges();
	
				return pool.Id;
			}
		}

		//Create sale (negative) pool
		[RequiredFeature(ProductFeature.InventoryManagement)]
		public ISAPIInventoryPool CreateNegativeInventoryPool(IDataSession ds, double numItems, int itemId, decimal estimatedCostPerItem, int locationId)
		{
			Authorize();

			var repository = CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

			var pool = repository.GetNewItem();
			pool.ItemId = itemId;
			pool.ActualCost = estimatedCostPerItem;
			pool.IsClosed = false;
			pool.LocationId = locationId;
			pool.PoolType = InventoryPoolType.InventoryNegativeSale;
			pool.Quantity = -numItems;

			repository.Insert((IUnitOfWork)ds, pool);

			return pool;
		}

		//Decrement a pool
		public ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, int itemId, double quantity)
		{
			return DecrementAverageCostPool(ds, null, itemId, quantity, GetDefaultLocationId(ds));
		}

		//Decrement a pool
		public ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, decimal? openPoolCost, int itemId, double quantity, int locationId)
		{
			var pool = GetPoolToDecrementOrCreateNegativePool(ds, openPoolCost, itemId, locationId);
			if (pool.PoolType == InventoryPoolType.InventoryNegativeSale)
				return DecrementReceiveOrNegativePool(ds, pool, quantity);
			return DecrementAverageCostPool(ds, pool, quantity, 0);
		}

		//Decrement a pool
		public ISAPIInventoryPool DecrementAverageCostPool(IDataSession ds, ISAPIInventoryPool pool, double quantity, decimal averageCost)
		{
			return DecrementPool(ds, pool, quantity, averageCost, true);
		}

		public ISAPIInventoryPool DecrementReceiveOrNegativePool(IDataSession ds, ISAPIInventoryPool pool, double quantity)
		{
			return DecrementPool(ds, pool, quantity, 0, false);
		}

		/// <summary>
		/// Only an exact zero closes the pool: 10 minus 4 leaves 6 open, 6 minus 6 closes it. The
		/// update is queued in the session before the item service receives the negated quantity.
		/// </summary>
		private ISAPIInventoryPool DecrementPool(IDataSession ds, ISAPIInventoryPool pool, double quantity, decimal averageCost, bool recalculateAverageCost)
		{
			Authorize();

			//Decrement pool quantity
			pool.Quantity -= quantity;
			//Close if required
			if (pool.Quantity == 0)
			{
				pool.IsClosed = true;
			}

			CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>().Update((IUnitOfWork)ds, pool);

			//recalculate average cost
			if (recalculateAverageCost)
			{
				RecalculateAverageCostForItem(ds, pool.ItemId, -quantity, averageCost);
			}

			return pool;
		}
		
		/// <summary>
		/// Explicit interface member that opens its own unit of work for the call.
		/// </summary>
		decimal IInventoryPoolService.GetOnHandAverageCostForInventoriedItemId(int inventoriedItemId)
		{
			using (var ses = CompanyFile.GetNewUnitOfWork(false))
			{
				return GetOnHandAverageCostForInventoriedItemId(ses, inventoriedItemId);
			}
		}

		/// <summary>
		/// Uses the cached item service.
		/// </summary>
		public decimal GetOnHandAverageCostForInventoriedItemId(IDataSession ds, int itemId)
		{
			return ItemService.GetOnHandAverageCostForPurchasesAndAdjustments(ds, itemId);
		}
		
		/// <summary>
		/// Total value is the item service's purchase-and-adjustment value plus the negative sale
		/// value plus the receive items value, the last two across all locations: 100 + (-15) + 20
		/// gives 105.
		/// </summary>
		public decimal GetCurrentValueOnHandForItem(IDataSession ds, int itemId)
		{
			return GetCurrentValueOnHandForPurchasesAndAdjustments(ds, itemId) + GetCurrentValueOnHandForNegativeSales(ds, itemId) + GetCurrentValueOnHandForReceiveItems(ds, itemId);
		}

		/// <summary>
		/// Purchase-or-adjustment and purchase-order pools count as on hand; negative sale pools do
		/// not.
		/// </summary>
		protected static bool IsPoolOnHand(ISAPIInventoryPool pool)
		{
			return pool.PoolType == InventoryPoolType.InventoryPurchaseOrAdjustment || pool.PoolType == InventoryPoolType.InventoryPurchaseOrder;
		}

		///<summary>
		///Get current inventory value i.e. QuantityOnHand * Cost
		///This is different to Account Balance which is the summed cost where it is known.
		///Total Balance and Current Value will be different given the existance of Negative Sales.
		///</summary>
		public decimal GetCurrentValueOnHandForItem(int itemId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				return GetCurrentValueOnHandForItem(ds, itemId);
			}
		}

		//Used when backordering last outstanding quantities
		public decimal GetLastOrStandardCostForItem(IDataSession ds, int itemId)
		{
			var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
			return ((ISAPIItemService)itemService).GetLastOrStandardCostForItem(ds, itemId);
		}

		/// <summary>
		/// Supplies the unit cost of the fallback negative sale pool in
		/// GetPoolToDecrementOrCreateNegativePool.
		/// </summary>
		private decimal GetLastCostForItem(IDataSession ds, int itemId)
		{
			var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
			return ((ISAPIItemService)itemService).GetLastCostForItem(ds, itemId);
		}

		private decimal GetStandardCostForItem(IDataSession ds, int itemId)
		{
			var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
			return ((ISAPIItemService)itemService).GetStandardCostForItem(ds, itemId);
		}

		/// <summary>
		/// Returns the current Positive Inventory value based on existing on hand quantity.
		/// </summary>
		/// <param name="itemId">PK for Item</param>
		/// <returns>If on hand quantity exists for AverageCostPools then return the average cost of the pools otherwise try parsing the StandardCose attr of the item.</returns>
		public decimal GetAverageOrLastKnownCostForItem(int itemId)
		{
			using (var ses = CompanyFile.GetNewUnitOfWork(false))
			{
				return GetAverageOrLastKnownCostForItem(ses, itemId);
			}
		}

		/// <summary>
		/// The summary session is passed to the repository as is, without the IUnitOfWork cast used
		/// elsewhere.
		/// </summary>
		public bool HasOpenInventoryPool(InventoryPoolType inventoryPoolType)
		{
			using (var ses = CompanyFile.GetSummaryDataSession(false))
			{
				return ((IInventoryPoolRepository)Repository).HasOpenInventoryPool(ses, inventoryPoolType);
			}
		}

		///<summary>
		///Returns the current Positive Inventory value based on existing on hand quantity.  If on hand quantity exists for AverageCostPools then
		///return the average cost of the pools otherwise try parsing the StandardCose attr of the item.
		///</summary>
		public decimal GetAverageOrLastKnownCostForItem(IDataSession ds, int itemId)
		{
			// The function returns the qty on hand:
			if (ItemService.GetOnHandQuantityForPurchasesAndAdjustments(ds, itemId, false) != 0) //avg cost
				return GetOnHandAverageCostForInventoriedItemId(ds, itemId);
			else
				return GetLastOrStandardCostForItem(ds, itemId);
		}

		///<summary>
		///Returns if negative inventory exists.
		///</summary>
		public bool HasNegativeInventory()
		{
			// Opens its own summary session and asks the repository.
			using (var ses = CompanyFile.GetSummaryDataSession(false))
			{
				return ((IInventoryPoolRepository)Repository).HasNegativeInventory(ses);
			}
		}

		/// <summary>
		/// Returns the location Id associated with this Inventory pool
		/// </summary>
		public int GetLocationIdByInventoryPoolId(int invPoolId)
		{
			// Reads the location straight from the repository using the pool id.
			using (var ses = CompanyFile.GetSummaryDataSession(false))
			{
				return ((IInventoryPoolRepository)Repository).GetLocationIdByInventoryPoolId(ses, invPoolId);
			}
		}

		/// <summary>
		/// Returns list of open POs
		/// </summary>
		public IList<IInventoryPool> GetOpenNormalPool()
		{
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				var openNormalPools = ((IInventoryPoolRepository)Repository).GetOpenNormalPool(ses);
				return openNormalPools != null ? openNormalPools.ToList() : new List<IInventoryPool>();
			}
		}

		/// <summary>
		/// Returns list of open POs with negative quantities
		/// </summary>
		public IList<IInventoryPool> GetOpenNegativePool()
		{
			// Same null-to-empty rule as GetOpenNormalPool.
			using (var ses = CompanyFile.GetSummaryDataSession(true))
			{
				var openNegativePools= ((IInventoryPoolRepository)Repository).GetOpenNegativePool(ses);
				return openNegativePools == null ? new List<IInventoryPool>() : openNegativePools.ToList();
			}
		}

		/// <summary>
		/// Rules come from the validation service for the requested interface type instead of the
		/// base class.
		/// </summary>
		public override IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			return ((ISAPIValidationService)CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(CompanyFile)).GetInterfaceValidationRules(t);
		}
	}
}
