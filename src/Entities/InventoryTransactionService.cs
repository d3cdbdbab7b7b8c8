/*
 * Records inventory transactions for stock-moving business events (receiving, selling, purchasing,
 * adjusting, building and moving items) and reverses them when those events are reversed, deleted
 * or updated. Each creation path takes a new transaction from the repository, links it to its
 * event and to an inventory pool that the pool service creates or decrements, and then inserts it.
 * Outgoing quantities are drawn from open average-cost pools one pool at a time; once stock runs
 * out, a negative inventory pool takes the rest. Cost differences and leftover value become
 * zero-quantity cost-of-sales adjustment entries rounded to two decimals. Collaborating services
 * and the repository are created from the company file on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Entities.Inventory;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using Event = VALNEVIK.Huxley.BusinessLayer.Entities.Event;

// ReSharper disable once CheckNamespace
namespace VALNEVIK.Huxley.Services.Entities
{
	/// <summary>
	/// Service registered for the inventory transaction interface. Every public creation method
	/// calls Authorize before it writes. The methods work on a caller-supplied data session, so any
	/// insert or update made here is saved only when the caller submits that session. The one
	/// exception is the move-item overload that opens and submits its own unit of work.
	/// </summary>
	[RegisterProfiledType(typeof(IInventoryTransactionService), ProductCode.Huxley, ComplianceRegion.AllRegions)]
	[EndpointContract(typeof(IIntInventoryTransactionService))]
	public class InventoryTransactionService : BusinessObjectService<IInventoryTransaction, ISAPIInventoryTransaction>, ISAPIInventoryTransactionService
	{
		/// <summary>
		/// Cached collaborators. Each one stays null until its property or getter first runs, and
		/// is then reused for the life of this service instance.
		/// </summary>
		protected ISAPIInventoryPoolService _PoolService;
		protected ISAPIItemService _itemService;
		protected IInventoryTransactionRepository _TransactionRepository;
		protected ISAPIBusinessEventService _businessEventService;
		private ISAPIPurchaseEventService _purchaseEventService;
		private ISAPITaxCodeService _taxCodeService;
		private ISAPITaxService _taxService;

		public InventoryTransactionService(ICompanyFile cf) : base(cf)
		{
		}

		/// <summary>
		/// Repository for inventory transactions, fetched from the company file's repository
		/// factory on first access. The `as` cast means a repository of another type is stored as
		/// null.
		/// </summary>
		protected IInventoryTransactionRepository TransactionRepository
		{
			get
			{
				if (_TransactionRepository == null)
				{
					_TransactionRepository =
						this.CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>() as
							IInventoryTransactionRepository;
				}
				return _TransactionRepository;
			}
		}

		/// <summary>
		/// Item service, created on first use. It supplies item lookups, on-hand quantity and
		/// on-hand value for the zero-quantity residue check and the fallback unit cost.
		/// </summary>
		protected ISAPIItemService ItemService
		{
			get { return _itemService ?? (_itemService = (ISAPIItemService)CompanyFile.Application.CreateService<IItemService>(CompanyFile)); }
		}

		/// <summary>
		/// Resolves business events by id so their display EventId can be placed into reversal
		/// memos.
		/// </summary>
		private ISAPIBusinessEventService BusinessEventService
		{
			get
			{
				if (_businessEventService == null)
				{
					_businessEventService = CompanyFile.Application.CreateService<ISAPIBusinessEventService>(this.CompanyFile);
				}
				return _businessEventService;
			}
		}

		/// <summary>
		/// Pool service that every pool lookup, creation and decrement in this class goes through.
		/// </summary>
		protected ISAPIInventoryPoolService PoolService
		{
			get
			{
				if (_PoolService == null)
				{
					_PoolService =
						(ISAPIInventoryPoolService)CompanyFile.Application.CreateService<IInventoryPoolService>(CompanyFile);
				}
				return _PoolService;
			}
		}

		/// <summary>
		/// A new location service is created on each call; its default location is used when a
		/// caller gives no location.
		/// </summary>
		private ILocation GetDefaultLocation(IDataSession ds)
		{
			return CompanyFile.Application.CreateService<ISAPILocationService>(CompanyFile).GetDefaultLocation(ds);
		}

		/// <summary>
		/// Convenience overload that opens its own unit of work. The true argument is passed as
		/// given to GetNewUnitOfWork.
		/// </summary>
		public IEnumerable<IInventoryTransaction> GetTransactionsByEventId(int eventId)
		{
			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
			{
				return GetTransactionsByEventId(uow, eventId).Cast<IInventoryTransaction>();
			}
		}

		/// <summary>
		/// Session-based lookup used both by callers and by ReverseBusinessEvent and
		/// CopySystemCogsAdjustment to fetch every transaction attached to an event.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventId(IDataSession ds, int eventId)
		{
			Authorize();
			return TransactionRepository.GetTransactionsByEventId(ds, eventId).Cast<ISAPIInventoryTransaction>();
		}

		/// <summary>
		/// Runs no Authorize call, unlike GetTransactionsByEventId.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventReversedTransactionId(IDataSession ds, int reversedTransactionId)
		{
			return TransactionRepository.GetTransactionsByEventReversedTransactionId(ds, reversedTransactionId).Cast<ISAPIInventoryTransaction>();
		}

		// Creates the accounting entries for Receiving Items.  Returns the create transaction
		// Credit Local Asset Account 1306
		// Debit Purchases on Incoming
		// In negative inventory it should create a corresponding transction item required attr 

		public IEnumerable<ISAPIInventoryTransaction> CreateReceiveItemTransaction(IDataSession ds, DateTime transactionDate, ISAPIReceiveItemEvent businessEvent, double quantity, decimal unitAmount, bool isKnownCost, int assetAccountId, int itemId)
		{
			// Resolves the default location on the given session and forwards to the
			// location-aware overload.
			return CreateReceiveItemTransaction(
				ds, transactionDate, businessEvent,
				quantity, unitAmount, isKnownCost, assetAccountId, itemId,
				GetDefaultLocation(ds).Id);
		}
		public IEnumerable<ISAPIInventoryTransaction> CreateReceiveItemTransaction(
			IDataSession ds, DateTime transactionDate, ISAPIReceiveItemEvent businessEvent,
			double quantity, decimal unitAmount, bool isKnownCost, int assetAccountId, int itemId, int locationId)
		{
			// Builds a single Purchase transaction that carries a positive quantity and no
			// cost-of-sales account.
			Authorize();

			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = InventoryTransactionTypes.Purchase;
			newtrans.EntryType = InventoryEntryType.Normal;
			newtrans.TransactionDate = transactionDate;

			// Linking to the event happens before the pool is attached and before insert, so an
			// unsaved event is linked by object reference.
			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			newtrans.Quantity = quantity;
			newtrans.UnitAmount = unitAmount;
			newtrans.ItemId = itemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = null;

			// Known-cost receipts and ordinary receive-item receipts create different pool types.
			// ReverseBusinessEvent later checks for the ReceiveItem pool type to choose its
			// reversal path.
			if (isKnownCost)
			{
				ISAPIInventoryPool newpool = PoolService.CreateKnownCostPool(ds, quantity, itemId, unitAmount, locationId);
				ConnectTransactionToPool(newtrans, newpool);
			}
			else
			{
				ISAPIInventoryPool newpool = PoolService.CreateReceiveItemsPool(ds, quantity, itemId, unitAmount, locationId);
				ConnectTransactionToPool(newtrans, newpool);
			}

			TransactionRepository.Insert(ds, newtrans);
			return GetTransactionListFromSingle(newtrans);
		}

		/// <summary>
		/// Wraps one transaction so single-entry paths can return the same sequence type as the
		/// paths that split across pools.
		/// </summary>
		protected List<ISAPIInventoryTransaction> GetTransactionListFromSingle(ISAPIInventoryTransaction newtrans)
		{
			return new List<ISAPIInventoryTransaction>() { newtrans };
		}

		// Creates the accounting entries for Selling Items
		// Debit Cost Of Sales
		// Credit Local Asset Account 1306

		public IEnumerable<ISAPIInventoryTransaction> CreateSellItemTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate,
			ISAPISaleEvent businessEvent, double quantity,
			int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int? locationId, ISAPIItemAverageCostCalculator itemCostCalculator,
			decimal? averageCostBeforeUpdate, bool? itemHasUnchangedQuantity)
		{
			// A null location falls back to the default, so locationId.Value below is always set.
			Authorize();
			locationId = locationId ?? GetDefaultLocation(ds).Id;

			// A negative sale quantity puts stock back. The code adds a known-cost pool for the
			// positive amount, costed at the item's average or last known cost. Example: quantity
			// -3 creates a +3 known-cost pool at that cost.
			if (quantity < 0)
			{
				var purchaseCostCalculator = new PurchaseAverageCostCalculator(PoolService.GetAverageOrLastKnownCostForItem(ds, itemId));
				return CreateTransactionForKnownCostPools(ds, InventoryTransactionTypes.Sale, transactionDate, businessEvent, -quantity, purchaseCostCalculator.GetAverageCost(itemId), assetAccountId, costOfGoodSoldAccountId, itemId, locationId.Value);
			}
			// A positive sale takes stock out. Open pools from the caller's transactions are tried
			// first, then pools in the session, and a negative pool covers any shortfall. The
			// before-update cost and the unchanged-quantity flag pass through to choose the unit
			// cost.
			if (quantity > 0)
			{
				return CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
					ds, InventoryTransactionTypes.Sale, transactionDate, businessEvent, quantity, itemCostCalculator,
					assetAccountId, costOfGoodSoldAccountId, itemId, locationId.Value,
					GetInventoryPools(inventoryTransactionList), null, averageCostBeforeUpdate, itemHasUnchangedQuantity);
			}
			// Transaction that has no effect
			return new List<ISAPIInventoryTransaction>();
		}

		/// <summary>
		/// Keeps only pools that are present and still open. These become the preferred pools that
		/// the decrement loops search before the session.
		/// </summary>
		private static IEnumerable<ISAPIInventoryPool> GetInventoryPools(IEnumerable<ISAPIInventoryTransaction> transactions)
		{
			List<ISAPIInventoryPool> pools = new List<ISAPIInventoryPool>();
			foreach (ISAPIInventoryTransaction transaction in transactions)
			{
				ISAPIInventoryPool pool = transaction.TransactionInventoryPool;
				if (pool != null && !pool.IsClosed)
				{
					pools.Add(pool);
				}
			}
			return pools;
		}

		/// <summary>
		/// An inventory adjustment follows the purchase logic but is tagged InventoryAdjustment.
		/// That tag makes the negative-inventory path cost shortfalls with the average cost
		/// calculator instead of the purchase price.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> CreateAdjustItemTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIInventoryAdjustmentEvent businessEvent,
			double quantity, decimal unitAmount, decimal totalAmount,
			int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			return CreatePurchaseEventTransaction(
				ds, inventoryTransactionList, InventoryTransactionTypes.InventoryAdjustment, transactionDate,
				businessEvent, quantity, unitAmount, totalAmount, assetAccountId, costOfGoodSoldAccountId, itemId, locationId);
		}

		/// <summary>
		/// Resolves the default location and forwards to the location-aware build overload.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> CreateBuildItemTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList,
			DateTime transactionDate, ISAPIBuildItemEvent businessEvent, double quantity, decimal unitAmount,
			decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId)
		{
			return CreateBuildItemTransaction(
				ds, inventoryTransactionList, transactionDate, businessEvent,
				quantity, unitAmount, totalAmount, assetAccountId, costOfGoodSoldAccountId, itemId, GetDefaultLocation(ds).Id);
		}

		public IEnumerable<ISAPIInventoryTransaction> CreateBuildItemTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList,
			DateTime transactionDate, ISAPIBuildItemEvent businessEvent, double quantity, decimal unitAmount,
			decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			// Starts empty, so a build with zero quantity and zero total amount returns no
			// transactions.
			IEnumerable<ISAPIInventoryTransaction> newtranslist = new List<ISAPIInventoryTransaction>();
			Authorize();
			// A negative build quantity consumes stock (taken as -quantity) costed at unitAmount.
			// A positive quantity adds a known-cost pool. Zero quantity with a non-zero total only
			// revalues.
			if (quantity < 0)
			{
				newtranslist = CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
					ds, InventoryTransactionTypes.BuildItem,
					transactionDate, businessEvent, -1 * quantity, new PurchaseAverageCostCalculator(unitAmount),
					assetAccountId, costOfGoodSoldAccountId, itemId, locationId, GetInventoryPools(inventoryTransactionList),
					null, null, null);
			}
			else if (quantity > 0)
			{
				newtranslist = CreateTransactionForKnownCostPools(ds,
					InventoryTransactionTypes.BuildItem, transactionDate, businessEvent, quantity, unitAmount, assetAccountId,
					costOfGoodSoldAccountId, itemId, locationId);
			}
			else if (totalAmount != 0)
			{
				newtranslist = new List<ISAPIInventoryTransaction>()
				{
					CreateTransactionForRevalueOfPool(ds,
					InventoryTransactionTypes.BuildItem, transactionDate, businessEvent, totalAmount, assetAccountId,
					costOfGoodSoldAccountId, itemId, locationId)
				};
			}
			return newtranslist;
		}

		/// <summary>
		/// Written as an iterator, so nothing is created until the caller enumerates the result.
		/// ReverseByDecreasingPools enumerates it at once through AddRange. Each pass takes the
		/// first matching pool, from the list first and then the session, and uses either the
		/// pool's whole quantity or whatever remains.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsToDecrementKnownCostPoolAtOriginalCost(IDataSession ds, DateTime transactionDate,
			 IBaseInventoryBasedEvent businessEvent, InventoryTransactionTypes transactionType,
			int? assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId, double quantity,
			decimal unitAmount, IEnumerable<ISAPIInventoryPool> poolList, decimal? openPoolCost, bool isUpdateEvent)
		{
			double remquan = quantity;
			do
			{
				ISAPIInventoryPool availablePool = PoolService.GetFirstAverageCostPoolFromList(poolList, openPoolCost, itemId, locationId)
				                     ?? PoolService.GetFirstAverageCostPool(ds, openPoolCost, itemId, locationId);
				// If no pool is found, usedpool takes the full remainder, remquan becomes 0, and
				// the loop ends without creating a transaction for that remainder. The caller
				// detects that gap by summing quantities.
				double usedpool = !(availablePool is null) && availablePool.Quantity <= remquan
					                  ? availablePool.Quantity
					                  : remquan;
				// Example: quantity 10 with a 4-unit pool gives usedpool 4 and remquan 6. The next
				// pass restarts from 6, so it relies on the previous decrement having used up that
				// first pool.
				remquan = quantity - usedpool;
				if (availablePool != null)
				{
					IEnumerable<ISAPIInventoryTransaction> newtrans = CreateTransactionsToDecrementKnownCostPool(ds,
						availablePool, assetAccountId, costOfGoodSoldAccountId, usedpool, transactionType, transactionDate,
						businessEvent, unitAmount, isUpdateEvent);
					foreach (ISAPIInventoryTransaction item in newtrans)
					{
						yield return item;
					}
				}
				quantity = remquan;
			} while (remquan > 0);
		}

		/// <summary>
		/// Writes the decrement entry. For anything other than an update, it may also add a
		/// write-off entry when the item's on-hand quantity has reached zero but value remains.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsToDecrementKnownCostPool(IDataSession ds, ISAPIInventoryPool availablePool, 
			int? assetAccountId,
			int? costOfGoodSoldAccountId, double UnitCount, InventoryTransactionTypes transactionType, DateTime transactionDate,
			IBaseInventoryBasedEvent businessEvent, decimal averageCost, bool isUpdateEvent)
		{
			var transactions = new List<ISAPIInventoryTransaction>();
			var newTran = CreateTransactionToDecrementKnownCostPool(ds, availablePool, assetAccountId, costOfGoodSoldAccountId, UnitCount, transactionType, transactionDate, businessEvent, averageCost);
			transactions.Add(newTran);
			if (!isUpdateEvent)
			{
				newTran = CreateAdjustmentForItemWithZeroQuantityAndNonZeroValue(ds, availablePool, assetAccountId, costOfGoodSoldAccountId, UnitCount, transactionType, transactionDate, businessEvent, averageCost);
				if (newTran != null)
				{
					transactions.Add(newTran);
				}
			}
			return transactions;
		}

		private ISAPIInventoryTransaction CreateAdjustmentForItemWithZeroQuantityAndNonZeroValue(IDataSession ds, ISAPIInventoryPool availablePool, int? assetAccountId, int? costOfGoodSoldAccountId, double UnitCount, InventoryTransactionTypes transactionType, DateTime transactionDate, IBaseInventoryBasedEvent businessEvent, decimal averageCost)
		{
			// The check runs after the decrement above, so it sees the quantity left once this
			// entry is counted.
			if (ItemService.GetOnHandQuantityForPurchasesAndAdjustments(ds, availablePool.ItemId, true) == 0)
			{
				decimal totalInventoryValue = ItemService.GetCurrentValueOnHandForPurchasesAndAdjustments(ds, availablePool.ItemId, true);
				// we need to round the amount first before checking if it is 0. Otherwise it will still get processed
				totalInventoryValue = RoundInventoryAmountForJournalPosting(totalInventoryValue);
				// Example: a residual value of 0.37 produces a 0 unit, -0.37 value decrement on
				// the pool and a matching cost-of-sales adjustment of -0.37. A residue of 0.004
				// rounds to 0.00 and creates nothing.
				if (totalInventoryValue != 0)
				{
					availablePool = PoolService.DecrementAverageCostPool(ds, availablePool, 0, -totalInventoryValue);
					return CreateTransactionForCogsAdjustment(ds, availablePool, assetAccountId, costOfGoodSoldAccountId, transactionType, transactionDate,
							businessEvent, -totalInventoryValue);
				}
			}
			return null;
		}

		/// <summary>
		/// Core outgoing loop for sales, purchases with negative quantity, adjustments and builds.
		/// It splits the quantity across open average-cost pools and creates one negative-inventory
		/// transaction for whatever no pool covers.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(IDataSession ds,
			InventoryTransactionTypes transactionType, DateTime transactionDate,
			IAggregateRoot businessEvent, double quantity, ISAPIItemAverageCostCalculator averageCostCalculator,
			int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId, IEnumerable<ISAPIInventoryPool> poolList, decimal? openPoolCost, decimal? averageCostBeforeUpdate, bool? itemQuantityNotChanged)
		{
			var transactions = new List<ISAPIInventoryTransaction>();

			double remquan = quantity;
			do
			{
				ISAPIInventoryPool availablePool = PoolService.GetFirstAverageCostPoolFromList(poolList, openPoolCost, itemId, locationId)
				                                   ?? PoolService.GetFirstAverageCostPool(ds, openPoolCost, itemId, locationId);
				// Example: 10 requested with a 4-unit pool gives 4 from that pool. The next pass
				// asks for 6; if no pool exists, all 6 go to a negative pool and the loop ends.
				double usedpool = availablePool == null || availablePool.Quantity > remquan ? remquan : availablePool.Quantity;
				remquan = quantity - usedpool;

				if (availablePool is null)
				{
					// Shortfall cost depends on the transaction type; see
					// GetUnitAmountForNegativeInventoryTransaction.
					decimal unitAmount = GetUnitAmountForNegativeInventoryTransaction(ds, transactionType, averageCostCalculator, PoolService, itemId);

					ISAPIInventoryTransaction newNegativePoolTransaction =
						CreateNegativeInventoryTransaction(
							ds, assetAccountId, costOfGoodSoldAccountId, itemId, locationId, usedpool,
							transactionType, transactionDate, businessEvent, unitAmount);
					transactions.Add(newNegativePoolTransaction);
				}
				else if (itemQuantityNotChanged.GetValueOrDefault())
				{
					// no new item has been added => no effect on itemValues => no effect on negative pool => no effect on average cost
					ISAPIInventoryTransaction newtrans = CreateTransactionToDecrementKnownCostPool(ds, availablePool,
						assetAccountId, costOfGoodSoldAccountId, usedpool, transactionType, transactionDate, businessEvent, averageCostBeforeUpdate.GetValueOrDefault());
					transactions.Add(newtrans);
				}
				else
				{
					// Otherwise the calculator is asked again on each pass, so each pool slice
					// uses whatever average it returns at that moment.
					decimal newAverageCost = averageCostCalculator.GetAverageCost(itemId);

					ISAPIInventoryTransaction newtrans = CreateTransactionToDecrementKnownCostPool(ds, availablePool,
						assetAccountId, costOfGoodSoldAccountId, usedpool, transactionType, transactionDate, businessEvent, newAverageCost);
					transactions.Add(newtrans);
				}

				quantity = remquan;
			} while (remquan > 0);

			return transactions;
		}

		/// <summary>
		/// Adjustments cost negative stock at the calculator's average. Every other type uses the
		/// item's standard cost or its last purchase price.
		/// </summary>
		internal decimal GetUnitAmountForNegativeInventoryTransaction(IDataSession ds,
			InventoryTransactionTypes transactionType, ISAPIItemAverageCostCalculator averageCostCalculator,
			ISAPIInventoryPoolService inventoryPoolService, int itemId)
		{
			switch (transactionType)
			{
				case InventoryTransactionTypes.InventoryAdjustment:
					return averageCostCalculator.GetAverageCost(itemId);

				default:
					return GetStandardCostOrTaxExlusiveLastPurchasedPrice(ds, inventoryPoolService, itemId);
			}
		}

		private decimal GetStandardCostOrTaxExlusiveLastPurchasedPrice(IDataSession ds, ISAPIInventoryPoolService inventoryPoolService, int itemId)
		{
			// Stays 0 when the item is missing or is not a purchased item.
			decimal unitAmount = 0;
			IItem item = ItemService.GetItemById(ds, itemId);
			if (item != null && item.PurchasedItem != null)
			{
				var purchasedItem = item.PurchasedItem;

				// A null or zero items-per-buying-unit is treated as 1 to avoid dividing by zero.
				decimal numberOfItemsPerBuyingUnit = (decimal?)purchasedItem.NumberItemsPerBuyingUnit ?? 1;
				if (numberOfItemsPerBuyingUnit == 0)
				{
					numberOfItemsPerBuyingUnit = 1;
				}

				// In the DK region, the last purchased price is used as stored and falls back to
				// standard cost only when it is zero. Example: last price 120 with 12 items per
				// buying unit gives 10 per item.
				if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.DK)
				{
					unitAmount = (purchasedItem.LastPurchasedPrice != 0.0M ? purchasedItem.LastPurchasedPrice : purchasedItem.StandardCost) / numberOfItemsPerBuyingUnit;
				}
				else
				{

					// In other regions, a non-zero last price first has tax taken off through
					// GetTaxExclusiveLastPurchasedPrice, and the result is divided by items per
					// buying unit.
					unitAmount = (purchasedItem.LastPurchasedPrice == 0 ? purchasedItem.StandardCost : GetTaxExclusiveLastPurchasedPrice(ds, purchasedItem)) / numberOfItemsPerBuyingUnit;
				}
			}

			return unitAmount;
		}

		/// <summary>
		/// Without a buy tax code, or when the tax service returns no result, the stored last
		/// purchased price is used unchanged. Otherwise the effective tax amount is subtracted from
		/// it. Example: 120 with an effective tax of 20 gives 100.
		/// </summary>
		private decimal GetTaxExclusiveLastPurchasedPrice(IDataSession ds, IPurchasedItem purchasedItem)
		{
			if (!purchasedItem.BuyTaxCodeId.HasValue)
			{
				return purchasedItem.LastPurchasedPrice;
			}
			var taxCode = GetTaxCodeService().GetItemById(ds, purchasedItem.BuyTaxCodeId.Value);
			// Tax is worked out for today's date, not for the transaction date.
			var taxResult = GetTaxService().CreateTaxTransaction(taxCode, DateUtility.TodayForServices(),
				purchasedItem.LastPurchasedPrice, true, false, null);

			if (taxResult == null)
			{
				return purchasedItem.LastPurchasedPrice;
			}

			return purchasedItem.LastPurchasedPrice - taxResult.EffectiveTaxAmount.Value;
		}

		/// <summary>
		/// Creates one outgoing Normal entry. The quantity is stored negated (5 units become -5),
		/// and the pool is decremented by the same units at the given unit cost.
		/// </summary>
		private ISAPIInventoryTransaction CreateTransactionToDecrementKnownCostPool(IDataSession ds, ISAPIInventoryPool availablePool,
			int? assetAccountId,
			int? costOfGoodSoldAccountId, double UnitCount, InventoryTransactionTypes transactionType, DateTime transactionDate,
			IAggregateRoot businessEvent, decimal averageCost)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = transactionType;
			newtrans.EntryType = InventoryEntryType.Normal;
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			// The negative sign on this quantity is what CountItemsTakenFromPool sums to measure
			// how much a reversal has already covered.
			newtrans.Quantity = UnitCount * -1;
			newtrans.UnitAmount = averageCost;
			newtrans.ItemId = availablePool.ItemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = costOfGoodSoldAccountId;

			ISAPIInventoryPool pool = PoolService.DecrementAverageCostPool(ds, availablePool, UnitCount, averageCost);
			ConnectTransactionToPool(newtrans, pool);

			TransactionRepository.Insert(ds, newtrans);
			return newtrans;
		}

		/// <summary>
		/// Records stock taken that no pool could supply. The transaction quantity is negative, and
		/// a new negative-inventory pool is created for the unit count at the given cost.
		/// </summary>
		private ISAPIInventoryTransaction CreateNegativeInventoryTransaction(IDataSession ds,
			int? assetAccountId, int? costOfGoodSoldAccountId,
			int inventoriedItemId, int locationId, double UnitCount, InventoryTransactionTypes transactionType,
			DateTime transactionDate, IAggregateRoot businessEvent, decimal unitAmount)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = transactionType;
			newtrans.EntryType = InventoryEntryType.Normal;
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			newtrans.Quantity = UnitCount * -1;
			newtrans.UnitAmount = unitAmount;
			newtrans.ItemId = inventoriedItemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = costOfGoodSoldAccountId;

			ISAPIInventoryPool pool = PoolService.CreateNegativeInventoryPool(ds, UnitCount, inventoriedItemId, unitAmount, locationId);
			ConnectTransactionToPool(newtrans, pool);

			TransactionRepository.Insert(ds, newtrans);
			return newtrans;
		}

		/// <summary>
		/// Available only when the locations feature is on. It runs in its own unit of work, loads
		/// the move event by id, creates the transactions and submits the changes.
		/// </summary>
		[RequiredFeature(ProductFeature.LocationsEnabled)]
		public void CreateMoveItemTransaction(IEnumerable<IMoveItemTrack> moveItemFlow, DateTime transactionDate,
			int moveEventId, double quantity, decimal alternativePrice, int? assetAccountId, int? cogsAccountId, int itemId, int locationId)
		{
			using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
			{
				var ev = (ISAPIInventoryMoveEvent)((ISAPIInventoryMoveEventService)CompanyFile.Application.CreateService<IInventoryMoveEventService>(CompanyFile)).GetItemById(uow, moveEventId);
				// The cast assumes the caller's track list holds the service-level track type.
				CreateMoveItemTransaction(uow, (IEnumerable<ISAPIMoveItemTrack>)moveItemFlow, transactionDate, ev, quantity, alternativePrice, assetAccountId, cogsAccountId, itemId, locationId);
				uow.SubmitChanges();
			}
		}

		[RequiredFeature(ProductFeature.LocationsEnabled)]
		public IEnumerable<ISAPIInventoryTransaction> CreateMoveItemTransaction(IDataSession ds,
			IEnumerable<ISAPIMoveItemTrack> moveItemFlow, DateTime transactionDate,
			ISAPIInventoryMoveEvent moveEvent, double quantity, decimal alternativePrice, int? assetAccountId, int? cogsAccountId,
			int itemId, int locationId)
		{
			// A move of zero quantity creates nothing.
			Authorize();
			List<ISAPIInventoryTransaction> newtranslist = new List<ISAPIInventoryTransaction>();

			if (quantity == 0)
			{
				return newtranslist;
			}
			// The outgoing side draws stock from pools and, in the helper, appends one track
			// (quantity, unit cost) per slice to moveItemFlow. The incoming side later reads those
			// costs.
			if (quantity < 0)
			{		//COGSOut
				newtranslist.AddRange(
					CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventoryForMoveItem(
						ds, moveItemFlow, InventoryTransactionTypes.MoveItem, transactionDate, moveEvent, -quantity,
						alternativePrice, assetAccountId, cogsAccountId, itemId, locationId));
			}
			else
			{
				//moving in
				double quanremaining = quantity;
				// The incoming side uses tracks in list order, taking the first one that still has
				// quantity. Example: tracks (3 @ 4.00) and (2 @ 6.00) with 5 moving in produce
				// known-cost pools 3 @ 4.00 and 2 @ 6.00.
				do
				{
					IMoveItemTrack moveitem = moveItemFlow.Where(e => e.Quantity > 0).FirstOrDefault();
					double moveitemquantity = moveitem.Quantity;
					decimal moveitemPrice = moveitem.UnitCost;
					double usequan = moveitemquantity < quanremaining ? moveitemquantity : quanremaining;
					newtranslist.Add(CreateTransactionForMoveItemKnownCostPool(ds, transactionDate, moveEvent,
						usequan, moveitemPrice, assetAccountId, cogsAccountId, itemId, locationId));

					// Lowering the track's remaining quantity makes the next pass skip to the
					// following track with stock.
					moveitem.Quantity = moveitem.Quantity - usequan;
					quanremaining = quanremaining - usequan;
				} while (quanremaining > 0);
			}
			return newtranslist;
		}

		/// <summary>
		/// Creates an incoming MoveItem entry that puts the quantity into a new known-cost pool at
		/// the tracked cost.
		/// </summary>
		private ISAPIInventoryTransaction CreateTransactionForMoveItemKnownCostPool(IDataSession ds, DateTime transactionDate,
			IAggregateRoot moveEvent, double quantity, decimal unitAmount,
			int? assetAccountId, int? cogsAccountId, int itemId, int locationId)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = InventoryTransactionTypes.MoveItem;
			newtrans.EntryType = InventoryEntryType.Normal;
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, moveEvent);

			newtrans.Quantity = quantity;
			newtrans.UnitAmount = unitAmount;
			newtrans.ItemId = itemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = cogsAccountId;

			ISAPIInventoryPool newpool = PoolService.CreateKnownCostPool(ds, quantity, itemId, unitAmount, locationId);
			ConnectTransactionToPool(newtrans, newpool);

			TransactionRepository.Insert(ds, newtrans);
			return newtrans;
		}

		/// <summary>
		/// Outgoing side of a move. It searches only pools in the session, with no preferred list
		/// and no cost filter. Slices taken from a pool are costed at that pool's ActualCost, and a
		/// shortfall goes to a negative pool at alternativePrice.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventoryForMoveItem(IDataSession ds,
			IEnumerable<ISAPIMoveItemTrack> moveItemFlow, InventoryTransactionTypes transactionType,
			DateTime transactionDate, IAggregateRoot moveItemEvent, double quantity, decimal alternativePrice,
			int? assetAccountId, int? cogsAccountId, int itemId, int locationId)
		{
			var transactions = new List<ISAPIInventoryTransaction>();

			double remquan = quantity;
			do
			{
				ISAPIInventoryPool availablePool = PoolService.GetFirstAverageCostPool(ds, null, itemId, locationId);
				double usedpool = availablePool == null || (availablePool.Quantity > remquan) ? remquan : availablePool.Quantity;
				remquan = quantity - usedpool;
				decimal unitamount;

				if (availablePool is null)
				{
					unitamount = alternativePrice;
					ISAPIInventoryTransaction newNegPoolTransaction = CreateNegativeInventoryTransaction(
						ds, assetAccountId, cogsAccountId, itemId, locationId, usedpool,
						transactionType, transactionDate, moveItemEvent, alternativePrice);
					transactions.Add(newNegPoolTransaction);
				}
				else
				{
					unitamount = availablePool.ActualCost;
					ISAPIInventoryTransaction newtrans = CreateTransactionToDecrementKnownCostPool(ds, availablePool,
						assetAccountId, cogsAccountId, usedpool, transactionType, transactionDate, moveItemEvent, unitamount);
					transactions.Add(newtrans);
				}

				// Store the value of the move item back in the array
				((List<ISAPIMoveItemTrack>)moveItemFlow).Add(new MoveItemTrack(usedpool, unitamount));

				quantity = remquan;
			} while (remquan > 0);

			return transactions;
		}

		// Called to reverse an InventroyTransaction as part of a business event. Eg, delete of the receive item event that
		// created this transaction, or from a save/update.
		// NOTE: This does not have any authorization checks

		public IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForReversal(IDataSession ds, IAggregateRoot businessEvent, int reversingBusinessEventId)
		{
			// The event is cast to its inventory base type to read InventoryDateOccurred, which
			// becomes the date of the reversing entries.
			var baseEvent = (IBaseInventoryBasedEvent)businessEvent;
			return this.ReverseBusinessEvent(ds, baseEvent.InventoryDateOccurred, baseEvent, reversingBusinessEventId, ReverseType.Reversal);
		}

		/// <summary>
		/// An update reversal passes no event, so the new entries are detached afterwards instead
		/// of being attached.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForUpdate(IDataSession ds, DateTime dateOccurred, int businessEventId)
		{
			return this.ReverseBusinessEvent(ds, dateOccurred, null, businessEventId, ReverseType.Update);
		}

		public IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForDelete(IDataSession ds, DateTime dateOccurred, int businessEventId)
		{
			return this.ReverseBusinessEvent(ds, dateOccurred, null, businessEventId, ReverseType.Delete);
		}

		/// <summary>
		/// Passes the transaction to the repository without Authorize or any further change.
		/// </summary>
		public void UpdateBusinessEvent(IDataSession ds, ISAPIInventoryTransaction inventoryTransactions)
		{
			this.TransactionRepository.Update(ds, inventoryTransactions);
		}

		public void InsertBusinessEvent(IDataSession ds, ISAPIInventoryTransaction inventoryTransactions)
		{
			this.TransactionRepository.Insert(ds, inventoryTransactions);
		}

		/// <summary>
		/// Reverses every transaction attached to the given event id. The path is chosen by the
		/// type of the first transaction, the new opposite entries are collected, and the originals
		/// and/or new entries are then relinked through UpdateInventoryTransactionBusinessEvent.
		/// </summary>
		protected IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEvent(IDataSession ds, DateTime dateOccurred, IBaseInventoryBasedEvent reversedBusinessEvent, int reversingBusinessEventId, ReverseType reversalType)
		{
			var resultTransactions = new List<ISAPIInventoryTransaction>();

			// TransactionsToReverse as well as ReverseTran are misnamed. In actual fact this retrieves all the inventory transactions for an event and assumes the one to be
			// reversed is the first one. The type of this transaction is then used to decide which code path should occur and if postings should retain the original event
			// Note a distinction is not made between reverse, update and delete
			IEnumerable<ISAPIInventoryTransaction> transactionsToReverse = GetTransactionsByEventId(ds, reversingBusinessEventId);
			// Count() forces a database query; First() below queries again.
			if (transactionsToReverse.Count() == 0)
			{
				// There is no accounting entry for this reverse, which is not an error.
				return resultTransactions;
			}
			ISAPIInventoryTransaction reverseTran = transactionsToReverse.First();
			bool IsUpdateEvent = reversalType == ReverseType.Update;

			// choose type of deletion
			if (reverseTran.InventoryTransactionType == InventoryTransactionTypes.Purchase)
			{
				// check if the purchase is a receive item
				IEnumerable<ISAPIInventoryTransaction> receivedItemTransactions = transactionsToReverse;
				// Purchase entries without a cost-of-sales account take the item's account. The
				// reversal entries copy that field, so they carry it too.
				foreach (ISAPIInventoryTransaction receivedItemTransaction in receivedItemTransactions)
				{
					if (receivedItemTransaction.CostOfSalesAccountId == null)
					{
						IItem item = ItemService.GetItemById(ds, receivedItemTransaction.ItemId);
						receivedItemTransaction.CostOfSalesAccountId = item.CostOfSalesAccountId;
					}
				}
				// Looks at the pool of the first transaction only and applies the chosen path to
				// all of them.
				if (PoolService.GetPoolById(ds, reverseTran.InventoryPoolId).PoolType == InventoryPoolType.ReceiveItem)
				{
					// reverse receive item
					ProcesssReceiveItemReversal(ds, dateOccurred, transactionsToReverse, resultTransactions);
				}
				else
				{
					// reverse normal purchase by known cost or negative inventory
					ProcessPurchaseReversal(ds, dateOccurred, transactionsToReverse, resultTransactions, IsUpdateEvent);
				}
			}
			else if (reverseTran.InventoryTransactionType == InventoryTransactionTypes.Sale)
			{
				// reverse sale
				ProcessSaleReversal(ds, dateOccurred, transactionsToReverse, resultTransactions, IsUpdateEvent);
			}
			else
			{
				// reverse normal purchase, inventory adjustment, build item, move item, stocktake
				ProcessPurchaseReversal(ds, dateOccurred, transactionsToReverse, resultTransactions, IsUpdateEvent);
			}

			// Runs even when no reversal entries were produced, as long as the event had
			// transactions.
			UpdateInventoryTransactionBusinessEvent(ds, transactionsToReverse, reversedBusinessEvent, resultTransactions, reversingBusinessEventId, reversalType);

			return resultTransactions;
		}

		/// <summary>
		/// With Reversal, the new entries get a memo and are attached to the reversing event. With
		/// Delete, only the originals are detached. With Update, both the originals and the new
		/// entries are detached, so neither stays tied to the edited event.
		/// </summary>
		private void UpdateInventoryTransactionBusinessEvent(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, IBaseInventoryBasedEvent reversedBusinessEvent, IEnumerable<ISAPIInventoryTransaction> reversedInventoryTransactions, int reversingBusinessEventId, ReverseType reversalType)
		{
			if (reversalType == ReverseType.Reversal)
			{
				UpdateInventoryTransactionBusinessEventForReversal(ds, reversedBusinessEvent, reversingBusinessEventId, reversedInventoryTransactions);
			}
			else if (reversalType == ReverseType.Delete)
			{
				UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(ds, inventoryTransactionsToReverse, reversingBusinessEventId);
			}
			else
			{
				UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(ds, inventoryTransactionsToReverse, reversingBusinessEventId);
				UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(ds, reversedInventoryTransactions, reversingBusinessEventId);
			}
		}

		/// <summary>
		/// Reverses the receive item reversal.
		/// </summary>
		/// <param name="ds">The _ds.</param>
		/// <param name="dateOccurred">The date occurred.</param>
		/// <param name="inventoryTransactionsToReverse">The inventory transactions to reverse.</param>
		/// <param name="reversedInventoryTransactions">The reversed inventory transactions.</param>
		private void ProcesssReceiveItemReversal(IDataSession ds, DateTime dateOccurred, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, List<ISAPIInventoryTransaction> reversedInventoryTransactions)
		{
			// Each receive-item line is reversed one for one, without re-costing, by shrinking its
			// own pool.
			foreach (ISAPIInventoryTransaction item in inventoryTransactionsToReverse)
			{
				reversedInventoryTransactions.Add(CreateReceiveItemInventoryTransactionReversal(ds, dateOccurred, item));
			}
		}

		/// <summary>
		/// Reverses the purchase reversal.
		/// </summary>
		/// <param name="ds">The _ds.</param>
		/// <param name="dateOccurred">The date occurred.</param>
		/// <param name="inventoryTransactionsToReverse">The inventory transactions to reverse.</param>
		/// <param name="reversedInventoryTransactions">The reversed inventory transactions.</param>
		/// <param name="isUpdateEvent">if set to <c>true</c> [is update event].</param>
		private void ProcessPurchaseReversal(IDataSession ds, DateTime dateOccurred, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, List<ISAPIInventoryTransaction> reversedInventoryTransactions, bool isUpdateEvent)
		{
			// Goes through the lines in reversal order, so restored stock is available before any
			// line that needs to draw on it.
			foreach (var item in SortInventoryLinesForReversal(inventoryTransactionsToReverse))
			{
				ProcessInventoryTransactionReversal(ds, dateOccurred, item, reversedInventoryTransactions, isUpdateEvent);
			}
		}

		/// <summary>	
		/// Reverses the sale reversal.
		/// </summary>
		/// <param name="ds">The _ds.</param>
		/// <param name="dateOccurred">The date occurred.</param>
		/// <param name="inventoryTransactionsToReverse">The inventory transactions to reverse.</param>
		/// <param name="reversedInventoryTransactions">The reversed inventory transactions.</param>
		/// <param name="isUpdateEvent">if set to <c>true</c> [is update event].</param>
		private void ProcessSaleReversal(IDataSession ds, DateTime dateOccurred, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, List<ISAPIInventoryTransaction> reversedInventoryTransactions, bool isUpdateEvent)
		{
			// Same ordering and per-line processing as purchase reversal. Only the caller's choice
			// of path differs.
			foreach (var item in SortInventoryLinesForReversal(inventoryTransactionsToReverse))
			{
				ProcessInventoryTransactionReversal(ds, dateOccurred, item, reversedInventoryTransactions, isUpdateEvent);
			}
		}

		/// <summary>
		/// Lines with quantity zero or below come first, highest pool id first. Reversing them adds
		/// stock back, so when the positive lines are reversed next by drawing from pools, that
		/// stock is already there. Zero-quantity revalue lines fall in this first group.
		/// </summary>
		private static IEnumerable<ISAPIInventoryTransaction> SortInventoryLinesForReversal(IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
		{
			// we need to process all decrease before we decrease
			var decreasedTransactions = from e in inventoryTransactions
			                            where e.Quantity <= 0
			                            orderby e.InventoryPoolId descending
			                            select e;

			var increasedTransactions = from e in inventoryTransactions where e.Quantity > 0 select e;

			return decreasedTransactions.Concat(increasedTransactions);
		}

		private void ProcessInventoryTransactionReversal(IDataSession ds, DateTime dateOccurred, ISAPIInventoryTransaction reversingInventoryTransaction, List<ISAPIInventoryTransaction> reversedInventoryTransactions, bool isUpdateEvent)
		{
			// The sign of the quantity chooses the path: positive draws stock back out, negative
			// puts stock back in, and zero reverses a manual revaluation.
			var quantity = reversingInventoryTransaction.Quantity;
			if (quantity > 0)
			{
				List<ISAPIInventoryPool> reversedInvPool = new List<ISAPIInventoryPool>();

				// Open pools created earlier in this same reversal become the preferred pools, so
				// stock just put back is drawn first.
				reversedInventoryTransactions.Where(r => !(r.TransactionInventoryPool is null) && !r.TransactionInventoryPool.IsClosed).ForEach(r => reversedInvPool.Add(r.TransactionInventoryPool));

				reversedInventoryTransactions.AddRange(ReverseByDecreasingPools(ds, dateOccurred,
					reversingInventoryTransaction, reversedInvPool, isUpdateEvent));
			}
			// increase received or increase newly created negative pool
			else if (quantity < 0)
			{
				reversedInventoryTransactions.AddRange(ReverseByIncreasingPools(ds, dateOccurred, reversingInventoryTransaction, isUpdateEvent));
			}
			// reverse value changes
			else if (IsManualInventoryAdjustment(reversingInventoryTransaction))
			{
				reversedInventoryTransactions.Add(CreateReversalTransactionForRevalueOfPool(ds, dateOccurred, reversingInventoryTransaction));
			}
		}

		/// <summary>
		/// Excludes system cost-of-sales adjustments and sale entries. Their zero-quantity value
		/// lines are not reversed here.
		/// </summary>
		private static bool IsManualInventoryAdjustment(ISAPIInventoryTransaction inventoryAdjustment)
		{
			return !inventoryAdjustment.IsSystemCostOfGoodsSoldAdjustment &&
			       inventoryAdjustment.InventoryTransactionType != InventoryTransactionTypes.Sale;
		}

		/// <summary>
		/// Mirrors the original entry with the opposite quantity, the same unit amount and
		/// accounts, and the date of the reversal. It links back through ReversedTransactionId and
		/// shrinks the original receive pool by the original quantity.
		/// </summary>
		private ISAPIInventoryTransaction CreateReceiveItemInventoryTransactionReversal(IDataSession ds,
			DateTime dateOccurred, ISAPIInventoryTransaction reversingInventoryTransacton)
		{
			ISAPIInventoryTransaction reversedInventoryTransaction = TransactionRepository.GetNewItem();
			reversedInventoryTransaction.InventoryTransactionType =
				reversingInventoryTransacton.InventoryTransactionType;
			reversedInventoryTransaction.EntryType = reversingInventoryTransacton.EntryType;
			reversedInventoryTransaction.TransactionDate = dateOccurred;
			reversedInventoryTransaction.Quantity = -reversingInventoryTransacton.Quantity;
			reversedInventoryTransaction.UnitAmount = reversingInventoryTransacton.UnitAmount;
			reversedInventoryTransaction.ItemId = reversingInventoryTransacton.ItemId;
			reversedInventoryTransaction.AssetAccountId = reversingInventoryTransacton.AssetAccountId;
			reversedInventoryTransaction.CostOfSalesAccountId = reversingInventoryTransacton.CostOfSalesAccountId;
			reversedInventoryTransaction.ReversedTransactionId = reversingInventoryTransacton.Id;

			IInventoryPool reverseInventoryPool = PoolService.GetPoolById(ds, reversingInventoryTransacton.InventoryPoolId);

			ISAPIInventoryPool pool = PoolService.DecrementReceiveOrNegativePool(ds,
				(ISAPIInventoryPool)reverseInventoryPool,
				reversingInventoryTransacton.Quantity);
			ConnectTransactionToPool(reversedInventoryTransaction, pool);

			TransactionRepository.Insert(ds, reversedInventoryTransaction);
			return reversedInventoryTransaction;
		}

		// This takes the transaction associated with an event and generates the reverse of that transaction eg the
		// debit becomes a credit and vice versa.

		private IEnumerable<ISAPIInventoryTransaction> ReverseByDecreasingPools(IDataSession ds, DateTime dateOccurred,
			ISAPIInventoryTransaction reversingInventoryTransacton, IEnumerable<ISAPIInventoryPool> reversedInvPool, bool isUpdateEvent)
		{
			// The original pool supplies only the location. The stock itself is taken from any
			// matching average-cost pools.
			ISAPIInventoryPool pool = (ISAPIInventoryPool)PoolService.GetPoolById(ds, reversingInventoryTransacton.InventoryPoolId);
			var reversedInventoryTransactions = new List<ISAPIInventoryTransaction>();

			reversedInventoryTransactions.AddRange(CreateTransactionsToDecrementKnownCostPoolAtOriginalCost(ds, dateOccurred, null,
					reversingInventoryTransacton.InventoryTransactionType,
					reversingInventoryTransacton.AssetAccountId, reversingInventoryTransacton.CostOfSalesAccountId,
					reversingInventoryTransacton.ItemId, pool.LocationId,
					reversingInventoryTransacton.Quantity, reversingInventoryTransacton.UnitAmount,
					reversedInvPool, null, isUpdateEvent));

			// The created entries have negative quantities, so the sum shows how much of the
			// original remains uncovered. Example: an original of +10 with only 7 available gives
			// -7, so itemsToUse is 3.
			double itemsToUse = reversingInventoryTransacton.Quantity + CountItemsTakenFromPool(reversedInventoryTransactions);
			if (itemsToUse > 0)
			{
				// For a delete or reversal, the shortfall is costed through pools again, using the
				// current on-hand average and recording any cost difference. For an update, the
				// shortfall goes straight into one negative pool at the original unit amount.
				if (!isUpdateEvent)
				{
					// there are any more items use in the purchase than avaiable in pool left (itemsToUse <= 0)
					// we need check if there are any open borrowed items we need to close (negative pool)
					// Note: multiple transaction in a negative pool is too complex to maintain, so one transaction per negative pool.
					reversedInventoryTransactions.AddRange(CreateTransactionsToDecrementKnownCostPoolUsingPoolCost(ds,
						reversingInventoryTransacton.InventoryTransactionType, dateOccurred, null, itemsToUse,
						reversingInventoryTransacton.UnitAmount, new PurchasesOnHandAverageCostCalculator(ds, CompanyFile),
						reversingInventoryTransacton.AssetAccountId, reversingInventoryTransacton.CostOfSalesAccountId,
						reversingInventoryTransacton.ItemId, pool.LocationId, new List<ISAPIInventoryPool>(), null));
				}
				else if (itemsToUse > 0)
				{
					ISAPIInventoryTransaction newtrans = CreateNegativeInventoryTransaction(ds,
						reversingInventoryTransacton.AssetAccountId, reversingInventoryTransacton.CostOfSalesAccountId,
						reversingInventoryTransacton.ItemId, pool.LocationId, itemsToUse,
						reversingInventoryTransacton.InventoryTransactionType, dateOccurred, null,
						reversingInventoryTransacton.UnitAmount);

					reversedInventoryTransactions.Add(newtrans);
				}
			}

			return reversedInventoryTransactions;
		}

		/// <summary>
		/// Like the other decrement loops, except that each pool slice is written at unitCost and
		/// followed by a cost-of-sales adjustment for the gap to the calculator's average. A
		/// shortfall becomes a negative pool at unitCost.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsToDecrementKnownCostPoolUsingPoolCost(
			IDataSession ds, InventoryTransactionTypes transactionType,
			DateTime transactionDate, IBaseInventoryBasedEvent businessEvent, double quantity, decimal unitCost,
			ISAPIItemAverageCostCalculator averageCostCalculator, int? assetAccountId, int? costOfGoodSoldAccountId,
			int itemId, int locationId, IEnumerable<ISAPIInventoryPool> poolList, decimal? openPoolCost)
		{
			var transactions = new List<ISAPIInventoryTransaction>();

			double remquan = quantity;
			do
			{
				ISAPIInventoryPool availablePool = PoolService.GetFirstAverageCostPoolFromList(poolList, openPoolCost, itemId, locationId)
				                                   ?? PoolService.GetFirstAverageCostPool(ds, openPoolCost, itemId, locationId);
				double usedpool = availablePool == null || availablePool.Quantity > remquan ? remquan : availablePool.Quantity;
				remquan = quantity - usedpool;

				if (availablePool == null)
				{
					ISAPIInventoryTransaction
						newtrans = CreateNegativeInventoryTransaction(ds, assetAccountId, costOfGoodSoldAccountId, itemId, locationId, usedpool, transactionType,
							transactionDate, businessEvent, unitCost);
					transactions.Add(newtrans);
				}
				else
				{
					IEnumerable<ISAPIInventoryTransaction> newtrans = CreateTransactionToDecrementKnownCostPoolWithCostAdjustment(
						ds, transactionDate, businessEvent, transactionType, availablePool,
						assetAccountId, costOfGoodSoldAccountId, usedpool, unitCost, averageCostCalculator.GetAverageCost(itemId));
					transactions.AddRange(newtrans);
				}
				quantity = remquan;
			} while (remquan > 0);
			return transactions;
		}

		/// <summary>
		/// Always returns exactly two entries: the decrement at the given cost and its
		/// cost-difference adjustment. The adjustment may be zero.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionToDecrementKnownCostPoolWithCostAdjustment(IDataSession ds,
			DateTime transactionDate, IBaseInventoryBasedEvent accoutingEvent, InventoryTransactionTypes transactionType, ISAPIInventoryPool poolAvailable,
			int? assetAccountId, int? costOfGoodSoldAccountId, double unitCount, decimal unitCost, decimal averageCost)
		{
			var transactions = new List<ISAPIInventoryTransaction>();
			// Note here poolAvailable is ensured to have enough quantity, so there will no negative pool for the next one
			ISAPIInventoryTransaction createNewTran =
				CreateTransactionToDecrementKnownCostPool(ds, poolAvailable, assetAccountId, costOfGoodSoldAccountId, unitCount,
					transactionType, transactionDate, accoutingEvent, unitCost);

			transactions.Add(createNewTran);
			createNewTran = CreateTransactionForCostDifferenceWithKnownCostPool(ds, poolAvailable, assetAccountId, costOfGoodSoldAccountId, transactionType,
					transactionDate, accoutingEvent, unitCost, averageCost, unitCount);
			transactions.Add(createNewTran);

			return transactions;
		}

		private ISAPIInventoryTransaction CreateTransactionForCostDifferenceWithKnownCostPool(IDataSession ds,
			ISAPIInventoryPool pool, int? assetAccountId, int? costOfGoodSoldAccountId, InventoryTransactionTypes transactionType,
			DateTime transactionDate, IBaseInventoryBasedEvent businessEvent, decimal estimatedCost,
			decimal currentCost, double quantity)
		{
			// Example: 3 units with an estimated cost of 5.00 and a current cost of 4.50 give a
			// difference of 1.50. It is rounded to cents, applied to the pool value with no change
			// in units, and posted as a zero-quantity adjustment.
			decimal difference = (decimal)quantity * (estimatedCost - currentCost);
			difference = RoundInventoryAmountForJournalPosting(difference);
			pool = PoolService.DecrementAverageCostPool(ds, pool, 0, difference);

			return CreateTransactionForCogsAdjustment(ds, pool, assetAccountId, costOfGoodSoldAccountId, transactionType, transactionDate, businessEvent, difference);
		}

		// Called when we need to sort of copy and reverse the tranasactions relating to an event. Generally only used to calculate and copy
		// the consiquence of stating a Cost of Goods Sold adjustment.

		public IEnumerable<ISAPIInventoryTransaction> CopySystemCogsAdjustment(IDataSession ds, IAggregateRoot businessEvent)
		{
			// A non-inventory event gives null here, and the date assignment below then needs it.
			var ev = businessEvent as IBaseInventoryBasedEvent;

			var copiedCogsAdjustments = new List<ISAPIInventoryTransaction>();

			// Only system cost-of-sales adjustments with a non-zero amount are copied. Each copy
			// is dated to the event's inventory date and attached to the same event.
			IEnumerable<ISAPIInventoryTransaction> systemCOGSDifferences =
				GetTransactionsByEventId(ds, businessEvent.Id).Where(
					t => t.IsSystemCostOfGoodsSoldAdjustment && t.UnitAmount != Decimal.Zero);

			foreach (ISAPIInventoryTransaction transaction in systemCOGSDifferences)
			{
				ISAPIInventoryTransaction newData = TransactionRepository.GetDuplicateItem(transaction);

				newData.TransactionDate = ev.InventoryDateOccurred;

				ConnectNewInventoryTransactionToEvent(newData, businessEvent);

				TransactionRepository.Insert(ds, newData);
				copiedCogsAdjustments.Add(newData);
			}

			return copiedCogsAdjustments;
		}

		/// <summary>
		/// Value-only entry of type CogsAdjustment. Quantity is 0, and UnitAmount holds the whole
		/// amount of the adjustment, not a per-unit price.
		/// </summary>
		private ISAPIInventoryTransaction CreateTransactionForCogsAdjustment(IDataSession ds, ISAPIInventoryPool pool,
			int? assetAccountId, int? costOfGoodSoldAccountId, InventoryTransactionTypes transactionType, DateTime transactionDate,
			IAggregateRoot businessEvent, decimal cogsAdjustment)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = transactionType;
			newtrans.EntryType = InventoryEntryType.CogsAdjustment;
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			newtrans.Quantity = 0;
			newtrans.UnitAmount = cogsAdjustment;
			newtrans.ItemId = pool.ItemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = costOfGoodSoldAccountId;

			ConnectTransactionToPool(newtrans, pool);
			TransactionRepository.Insert(ds, newtrans);
			return newtrans;
		}

		/// <summary>
		/// Rounds to two decimal places through the shared rounding utility before any amount is
		/// posted or compared with zero.
		/// </summary>
		private static decimal RoundInventoryAmountForJournalPosting(decimal amount)
		{
			return RoundingUtility.Round(amount, 2);
		}

		/// <summary>
		/// Adds up signed quantities. Decrement entries add negative amounts and adjustment entries
		/// add zero.
		/// </summary>
		private static double CountItemsTakenFromPool(IEnumerable<ISAPIInventoryTransaction> transactions)
		{
			double totalItemsTakenFromPool = 0;
			foreach (ISAPIInventoryTransaction transaction in transactions)
			{
				totalItemsTakenFromPool += transaction.Quantity;
			}
			return totalItemsTakenFromPool;
		}

		/// <summary>
		/// Undoes a stock decrease by creating a known-cost pool for the opposite of the original
		/// quantity at the original unit amount. It may then settle open negative pools against
		/// that new pool.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> ReverseByIncreasingPools(IDataSession ds, DateTime dateOccurred,
			ISAPIInventoryTransaction reversingInventoryTransacton, bool isUpdateEvent)
		{
			var reversedInventoryTransactions = new List<ISAPIInventoryTransaction>();

			var pool = (ISAPIInventoryPool)this.PoolService.GetPoolById(ds, reversingInventoryTransacton.InventoryPoolId);

			var newtrans = this.CreateTransactionForKnownCostPool(ds, reversingInventoryTransacton.InventoryTransactionType,
					dateOccurred, null, -reversingInventoryTransacton.Quantity, reversingInventoryTransacton.UnitAmount,
					reversingInventoryTransacton.AssetAccountId, reversingInventoryTransacton.CostOfSalesAccountId,
					reversingInventoryTransacton.ItemId, pool.LocationId);

			reversedInventoryTransactions.Add(newtrans);

			// Despite its name, this holds the pool of the new known-cost entry, and both offset
			// passes below draw from it.
			ISAPIInventoryPool negPool = newtrans.TransactionInventoryPool;
			// When the original came from a negative pool that is still open, the offset is first
			// restricted by passing the original unit amount as the open-pool cost.
			if (!pool.IsClosed && pool.PoolType == InventoryPoolType.NegativeInventory)
			{
				reversedInventoryTransactions.AddRange(
					CreateTransactionsToOffsetKnownCostPoolWithNegativePools(ds,
						reversingInventoryTransacton.InventoryTransactionType, reversingInventoryTransacton.TransactionDate, null, negPool,
						reversingInventoryTransacton.UnitAmount, reversingInventoryTransacton.UnitAmount,
						new List<ISAPIInventoryPool>(), reversingInventoryTransacton.AssetAccountId,
						reversingInventoryTransacton.CostOfSalesAccountId));
			}

			// Except during an update, a second pass with no cost filter offsets any other open
			// negative pools for the item and location.
			if (!isUpdateEvent)
			{
				// bring forward all other negative pool still open
				reversedInventoryTransactions.AddRange(CreateTransactionsToOffsetKnownCostPoolWithNegativePools(ds,
					reversingInventoryTransacton.InventoryTransactionType, reversingInventoryTransacton.TransactionDate, null, negPool,
					reversingInventoryTransacton.UnitAmount, null,
					new List<ISAPIInventoryPool>(), reversingInventoryTransacton.AssetAccountId,
					reversingInventoryTransacton.CostOfSalesAccountId));
			}
			return reversedInventoryTransactions;
		}

		/// <summary>
		/// Single-entry wrapper so the positive-quantity paths return a sequence.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionForKnownCostPools(IDataSession ds, InventoryTransactionTypes inventoryTransactionType,
			DateTime transactionDate, IAggregateRoot businessEvent, double quantity, decimal unitAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			var newtranslist = new List<ISAPIInventoryTransaction>();

			ISAPIInventoryTransaction newtrans = CreateTransactionForKnownCostPool(ds, inventoryTransactionType, transactionDate,
				businessEvent, quantity, unitAmount, assetAccountId, costOfGoodSoldAccountId, itemId, locationId);
			newtranslist.Add(newtrans);

			return newtranslist;
		}

		/// <summary>
		/// Creates one incoming Normal entry and a new known-cost pool of the same quantity and
		/// unit amount at the given location.
		/// </summary>
		private ISAPIInventoryTransaction CreateTransactionForKnownCostPool(IDataSession ds, InventoryTransactionTypes inventoryTransactionType,
			DateTime transactionDate, IAggregateRoot businessEvent,
			double quantity, decimal unitAmount, int? assetAccountId, int? costOfGoodSoldAccountId,
			int itemId, int locationId)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = inventoryTransactionType;
			newtrans.EntryType = InventoryEntryType.Normal;
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			newtrans.Quantity = quantity;
			newtrans.UnitAmount = unitAmount;
			newtrans.ItemId = itemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = costOfGoodSoldAccountId;

			ISAPIInventoryPool newpool = PoolService.CreateKnownCostPool(ds, quantity, itemId, unitAmount, locationId);
			ConnectTransactionToPool(newtrans, newpool);

			TransactionRepository.Insert(ds, newtrans);
			return newtrans;
		}

		/// <summary>
		/// The memo reads the event's display id once, and every new entry gets that memo and is
		/// attached to the reversing event.
		/// </summary>
		private void UpdateInventoryTransactionBusinessEventForReversal(IDataSession ds, IBaseInventoryBasedEvent reversedBusinessEvent, int reversalBusinessEventId, IEnumerable<ISAPIInventoryTransaction> trans)
		{
			String memo = "Reversal for Business Event Id: " + GetBusinessEventEventId(ds, reversalBusinessEventId);
			// Reverse the memo and the business event
			foreach (var tran in trans)
			{
				tran.Memo = memo;
				ConnectNewInventoryTransactionToEvent(tran, reversedBusinessEvent);
				this.TransactionRepository.Update(ds, tran);
			}
		}

		/// <summary>
		/// Reads the business event's EventId, used in memo text.
		/// </summary>
		string GetBusinessEventEventId(IDataSession ds, int businessEventId)
		{
			return BusinessEventService.GetEventById(ds, businessEventId).EventId;
		}

		/// <summary>
		/// Clears BusinessEventId so the entries no longer belong to the event, and records the
		/// memo.
		/// </summary>
		private void UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, int businessEventId)
		{
			String memo = "Delete/Update for Business Event Id: " + GetBusinessEventEventId(ds, businessEventId);
			// clean Business Event Id
			foreach (ISAPIInventoryTransaction transaction in inventoryTransactionsToReverse)
			{
				transaction.Memo = memo;
				transaction.BusinessEventId = null;
				TransactionRepository.Update(ds, transaction);
			}
		}

		/// <summary>
		/// A null event, or one whose id still reports as new, is attached by reference through
		/// SetEvent so the link can exist before the event has a stored id. A saved event is linked
		/// by id.
		/// </summary>
		private static void ConnectNewInventoryTransactionToEvent(ISAPIInventoryTransaction transaction, IAggregateRoot businessEvent)
		{
			if (businessEvent == null || businessEvent.Id.IsNew())
			{
				transaction.SetEvent(businessEvent);
			}
			else
			{
				transaction.BusinessEventId = businessEvent.Id;
			}
		}

		/// <summary>
		/// A null pool leaves the transaction unlinked. A pool that is not yet saved is attached as
		/// an object through the concrete types. A saved pool is linked by id.
		/// </summary>
		private static void ConnectTransactionToPool(ISAPIInventoryTransaction newtrans, ISAPIInventoryPool pool)
		{
			if (pool == null)
			{
				return;
			}
			if (pool.Id.IsNew())
			{
				((InventoryTransaction)newtrans).InventoryPool = (InventoryPool)pool;
			}
			else
			{
				newtrans.InventoryPoolId = pool.Id;
			}
		}

		public IEnumerable<ISAPIInventoryTransaction> CreatePurchaseEventTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIPurchaseEvent businessEvent, double quantity, decimal unitAmount, decimal totalAmount,
			int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			// Public purchase entry point: authorizes, then uses the shared logic tagged Purchase.
			Authorize();
			return CreatePurchaseEventTransaction(ds, inventoryTransactionList, InventoryTransactionTypes.Purchase, transactionDate,
				businessEvent, quantity, unitAmount, totalAmount, assetAccountId, costOfGoodSoldAccountId, itemId, locationId);
		}

		/// <summary>
		/// Negative quantity takes stock out at unitAmount. Positive quantity adds a known-cost
		/// pool. Zero quantity with a non-zero total posts a revaluation, and with a zero total it
		/// returns an empty list.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreatePurchaseEventTransaction(IDataSession ds,
			IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot businessEvent, double quantity, decimal unitAmount, decimal totalAmount,
			int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			if (quantity < 0)
			{
				return CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
					ds, transactionType, transactionDate, businessEvent, -quantity,
					new PurchaseAverageCostCalculator(unitAmount), assetAccountId, costOfGoodSoldAccountId,
					itemId, locationId, GetInventoryPools(inventoryTransactionList), null, null, null);
			}
			if (quantity > 0)
			{
				return CreateTransactionForKnownCostPools(ds, transactionType,
					transactionDate, businessEvent, quantity, unitAmount, assetAccountId, costOfGoodSoldAccountId, itemId, locationId);
			}
			var newTranList = new List<ISAPIInventoryTransaction>();
			if (totalAmount != 0)
			{
				newTranList.Add(CreateTransactionForRevalueOfPool(ds, transactionType, transactionDate,
					businessEvent, totalAmount, assetAccountId, costOfGoodSoldAccountId, itemId, locationId));
			}
			return newTranList;
		}

		/// <summary>
		/// Cancels a revaluation with one of the opposite amount at the original pool's location,
		/// dated to the reversal.
		/// </summary>
		private ISAPIInventoryTransaction CreateReversalTransactionForRevalueOfPool(IDataSession ds, DateTime dateOccurred, ISAPIInventoryTransaction reversingInventoryTransaction)
		{
			IInventoryPool inventoryPool = this.PoolService.GetItemById(ds, reversingInventoryTransaction.InventoryPoolId);
			return this.CreateTransactionForRevalueOfPool(ds, reversingInventoryTransaction.InventoryTransactionType,
				dateOccurred, null, -reversingInventoryTransaction.UnitAmount,
				reversingInventoryTransaction.AssetAccountId,
				reversingInventoryTransaction.CostOfSalesAccountId, reversingInventoryTransaction.ItemId,
				inventoryPool.LocationId);
		}

		/// <summary>
		/// Revaluation entry: Quantity stays 0 while UnitAmount holds the total amount, and it is
		/// backed by a new revalue pool.
		/// </summary>
		private ISAPIInventoryTransaction CreateTransactionForRevalueOfPool(IDataSession ds,
			InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot businessEvent,
			decimal adjustmentAmount, int? assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
		{
			ISAPIInventoryTransaction newtrans = TransactionRepository.GetNewItem();
			newtrans.InventoryTransactionType = transactionType;
			newtrans.EntryType = InventoryEntryType.Normal;
			// overriding
			newtrans.TransactionDate = transactionDate;

			ConnectNewInventoryTransactionToEvent(newtrans, businessEvent);

			// Any, depending if positive or not
			newtrans.Quantity = 0;
			newtrans.UnitAmount = adjustmentAmount;
			newtrans.ItemId = itemId;
			newtrans.AssetAccountId = assetAccountId;
			newtrans.CostOfSalesAccountId = costOfGoodSoldAccountId;

			ISAPIInventoryPool newPool = PoolService.CreateRevaluePool(ds, adjustmentAmount, itemId, locationId);
			ConnectTransactionToPool(newtrans, newPool);
			TransactionRepository.Insert(ds, newtrans);

			return newtrans;
		}

		/// <summary>
		/// For each open known-cost pool among the given transactions, settles open negative pools
		/// (those in the list first) at the item's current average cost.
		/// </summary>
		public IEnumerable<ISAPIInventoryTransaction> OffsetPurchaseEventWithNegativeSale(IDataSession ds,
			DateTime transactionDate, IAggregateRoot accoutingEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions,
			ISAPIItemAverageCostCalculator itemCostCalculator)
		{
			var newtrans = new List<ISAPIInventoryTransaction>();
			foreach (var transaction in GetOpenKnownCostInventoryTransactions(inventoryTransactions))
			{
				IEnumerable<ISAPIInventoryTransaction> trans = CreateTransactionsToOffsetKnownCostPoolWithNegativePools(ds,
					transaction.InventoryTransactionType, transactionDate, accoutingEvent, transaction.TransactionInventoryPool,
					itemCostCalculator.GetAverageCost(transaction.ItemId), null, GetOpenNegativePools(inventoryTransactions),
					transaction.AssetAccountId, transaction.CostOfSalesAccountId);
				newtrans.AddRange(trans);
			}
			return newtrans;
		}

		/// <summary>
		/// Narrows the list to transactions whose own pool is open and of the known-cost type.
		/// </summary>
		protected static IEnumerable<ISAPIInventoryTransaction> GetOpenKnownCostInventoryTransactions(IEnumerable<ISAPIInventoryTransaction> transactions)
		{
			return GetInventoryTransactionByOpenPoolType(transactions, InventoryPoolType.KnownCost);
		}

		/// <summary>
		/// Returns transactions, not pools, so the caller keeps their accounts and type for the
		/// offset entries.
		/// </summary>
		protected static IEnumerable<ISAPIInventoryTransaction> GetInventoryTransactionByOpenPoolType(IEnumerable<ISAPIInventoryTransaction> transactions, InventoryPoolType poolType)
		{
			var results = new List<ISAPIInventoryTransaction>();
			foreach (ISAPIInventoryTransaction transaction in transactions)
			{
				ISAPIInventoryPool pool = transaction.TransactionInventoryPool;
				if (pool != null && !pool.IsClosed && pool.PoolType == poolType)
				{
					results.Add(transaction);
				}
			}
			return results;
		}

		protected static IEnumerable<ISAPIInventoryPool> GetOpenNegativePools(IEnumerable<ISAPIInventoryTransaction> transactions)
		{
			return GetOpenPoolsByType(transactions, InventoryPoolType.NegativeInventory);
		}

		/// <summary>
		/// Same filter as above but collects the pools, which become the preferred search list.
		/// </summary>
		protected static IEnumerable<ISAPIInventoryPool> GetOpenPoolsByType(IEnumerable<ISAPIInventoryTransaction> transactions, InventoryPoolType poolType)
		{
			var results = new List<ISAPIInventoryPool>();
			foreach (ISAPIInventoryTransaction transaction in transactions)
			{
				ISAPIInventoryPool pool = transaction.TransactionInventoryPool;
				if (pool != null && !pool.IsClosed && pool.PoolType == poolType)
				{
					results.Add(pool);
				}
			}
			return results;
		}

		/// <summary>
		/// Offsets stock in a known-cost pool against open negative pools. Each pass takes the
		/// lesser of the remaining quantity and the negative pool's deficit. Example: a 5-unit pool
		/// against a -3 pool uses 3. Nothing happens when the pool holds no stock.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsToOffsetKnownCostPoolWithNegativePools(IDataSession ds,
			InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot accoutingEvent,
			ISAPIInventoryPool poolAvailable, decimal averageCost, decimal? openPoolCost,
			IEnumerable<ISAPIInventoryPool> poolList, int? assetAccountId, int? costOfGoodSoldAccountId)
		{
			var transactions = new List<ISAPIInventoryTransaction>();
			if (poolAvailable.Quantity > 0)
			{
				double remquan = poolAvailable.Quantity;
				do
				{
					ISAPIInventoryPool negativePool = PoolService.GetFirstNegativeOpenPool(poolList, openPoolCost, poolAvailable.ItemId, poolAvailable.LocationId)
					                                  ?? PoolService.GetFirstNegativeOpenPool(ds, openPoolCost, poolAvailable.ItemId, poolAvailable.LocationId);
					// Negative pools hold negative quantities, so they are negated to compare
					// against what remains.
					double usedpool = negativePool == null || (-negativePool.Quantity > remquan)
						                  ? remquan
						                  : -negativePool.Quantity;
					remquan = poolAvailable.Quantity - usedpool;
					if (negativePool != null)
					{
						transactions.AddRange(CreateTransactionsOffsetKnownCostPoolWithNegativePool(ds, transactionType,
							transactionDate, accoutingEvent, poolAvailable, negativePool, assetAccountId,
							costOfGoodSoldAccountId, usedpool, averageCost));
					}
				} while (remquan > 0);
			}
			return transactions;
		}

		/// <summary>
		/// Removes the units from the known-cost pool at the average cost, then fills the same
		/// units back into the negative pool along with its value adjustment.
		/// </summary>
		private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsOffsetKnownCostPoolWithNegativePool(IDataSession ds,
			InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot accoutingEvent,
			ISAPIInventoryPool poolAvailable, IInventoryPool negativePool,
			int? assetAccountId, int? costOfGoodSoldAccountId, double unitCount, decimal averageCost)
		{
			var transactions = new List<ISAPIInventoryTransaction>();
			// This represents the quantity that goes to the negative pool (negative transaction)
			poolAvailable = PoolService.DecrementAverageCostPool(ds, poolAvailable, unitCount, averageCost);

			ISAPIInventoryTransaction newtrans = CreateNegativeOffsetInventoryTransaction(ds,
				transactionType, transactionDate, accoutingEvent, negativePool, assetAccountId,
				costOfGoodSoldAccountId, unitCount, averageCost);
			if (newtrans != null)
			{
				transactions.Add(newtrans);
			}
			return transactions;
		}

		/// <summary>
		/// The negative pool is decremented by a negative count, which brings its deficit back
		/// toward zero.
		/// </summary>
		private ISAPIInventoryTransaction CreateNegativeOffsetInventoryTransaction(IDataSession ds,
			InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot businessEvent,
			IInventoryPool negPool, int? assetAccountId, int? costOfGoodSoldAccountId, double quantity, decimal averageCost)
		{
			// This represents the quantity taken from the negative pool (positive transaction)
			ISAPIInventoryPool pool = PoolService.DecrementReceiveOrNegativePool(ds, (ISAPIInventoryPool)negPool, -quantity);
			// create value adjustment based on diff of weighted costing and the estimated cost
			decimal value = (decimal)quantity * (negPool.ActualCost - averageCost);
			// Example: 4 units, a negative-pool cost of 6.00 and an average of 5.25 give 3.00,
			// rounded to cents and posted as a zero-quantity adjustment.
			value = RoundInventoryAmountForJournalPosting(value);
			// create accounting record
			return CreateTransactionForCogsAdjustment(ds, pool, assetAccountId, costOfGoodSoldAccountId, transactionType, transactionDate, businessEvent, value);
		}

		/// <summary>
		/// Validation rules come from the company file's validation service.
		/// </summary>
		public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			return ((ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile)).GetInterfaceValidationRules(t);
		}

		/// <summary>
		/// Cached on first call, like the other service getters in this class.
		/// </summary>
		public ISAPIPurchaseEventService GetPurchaseEventService()
		{
			return _purchaseEventService ?? (_purchaseEventService = CompanyFile.Application.CreateService<ISAPIPurchaseEventService>(CompanyFile));
		}

		public ISAPITaxCodeService GetTaxCodeService()
		{
			return _taxCodeService ?? (_taxCodeService = CompanyFile.Application.CreateService<ISAPITaxCodeService>(CompanyFile));
		}

		public ISAPITaxService GetTaxService()
		{
			// Tax service used to take tax off the last purchased price.
			return _taxService ?? (_taxService = CompanyFile.Application.CreateService<ISAPITaxService>(CompanyFile));
		}

		/// <summary>
		/// Chooses how UpdateInventoryTransactionBusinessEvent relinks entries after a reversal.
		/// </summary>
		protected enum ReverseType
		{
			Reversal,
			Update,
			Delete
		}
	}
}
