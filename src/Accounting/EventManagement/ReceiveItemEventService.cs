/*
 * Builds, validates and posts receive-item events, which record goods received against purchase
 * orders. A new event is created from a purchase order by copying its header and item lines.
 * Deletes are checked against on-hand inventory. Posting builds one journal transaction: a
 * payables accrual line, one asset line per event line, and a freight credit/debit pair when the
 * source order has freight. Insert and update also distribute rounding remainders, may write a
 * contact log and may seed item standard costs. Most public overloads without a session open their
 * own data session and delegate to the overload that takes a session, which calls the repository.
 */
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VALNEVIK.Huxley.API.Configuration;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Core.EventManagement;
	using VALNEVIK.Huxley.API.Core.Validation;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Entities.Lines;
	using VALNEVIK.Huxley.API.Services.Accounting;
	using VALNEVIK.Huxley.API.Services.Core;
	using VALNEVIK.Huxley.API.Services.Entities;
	using VALNEVIK.Huxley.API.ValidationCodes;
	using VALNEVIK.Huxley.BusinessLayer.API;
	using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.BusinessLayer.Entities;
	using VALNEVIK.Huxley.BusinessLayer.EventVisitor;
	using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
	using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
	using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
	using VALNEVIK.Huxley.BusinessLayer.Utilities;
	using VALNEVIK.Huxley.ServiceModel;
	using VALNEVIK.Huxley.Services.API.Core;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Services.API.EventManagement;
	using VALNEVIK.Huxley.Services.API.Journal;
	using VALNEVIK.Huxley.Services.API.OrderQuotes;
	using VALNEVIK.Huxley.Utilities;
	using VALNEVIK.Huxley.Utilities.Context;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterProfiledType(typeof(IReceiveItemEventService), ProductCode.Platinum, ComplianceRegion.All)]
	[EndpointContract(typeof(IIntReceiveItemEventService))]
	public class ReceiveItemEventService : InventoryBaseTransferEventManagementService<IReceiveItemEvent, ISAPIReceiveItemEvent, IReceiveItemEventLine>, ISAPIReceiveItemEventService, IIntReceiveItemEventService
	{
		/// <summary>
		/// Created on first use by JournalRecordService and then reused for the lifetime of this
		/// service instance.
		/// </summary>
		private IIntJournalService _journalService;

		/// <summary>
		/// Registers a life-cycle visitor for this service, so the base class's life-cycle handling
		/// also reaches receive-item-specific logic.
		/// </summary>
		public ReceiveItemEventService(ICompanyFile companyFile)
			: base(companyFile)
		{
			var visitor = new ReceiveItemEventLifeCycleVisitor(companyFile);
			LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
		}

		/// <summary>
		/// Explicit cast of the base repository; it throws InvalidCastException if the registered
		/// repository does not implement the receive-item interface.
		/// </summary>
		private IReceiveItemEventRepository ReceiveItemEventRepository
		{
			get { return (IReceiveItemEventRepository)Repository; }
		}

		/// <summary>
		/// Adds inventory checks to the base delete validation. For each item and location on the
		/// event, it tests whether removing the received quantity would drive on-hand stock below
		/// zero. This gives an error when negative inventory is disallowed and an information-level
		/// warning otherwise.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IReceiveItemEvent itemToDelete)
		{
			var results = new List<IValidationResult>();

			results.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

			var unitOfWork = (IUnitOfWork)ds;

			var sapiInventoryPoolRepository = (IInventoryPoolRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
			var sapiItemRepository = (IItemRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();
			bool allowNegativeInventory = ((IIntCompanyPreferences)((ICompanyPreferencesRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICompanyPreferences>()).GetPreferences(unitOfWork)).AllowNegativeInventory;
			var sapiLocationRepository = (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

			// Lines with no item or no location are skipped; the rest are grouped so that several
			// lines for the same item and location are tested once against their combined count.
			var inventoryLinesByGroup = from line in itemToDelete.Lines
										where line.ItemId.HasValue && line.LocationId.HasValue
										group line by new { line.ItemId, line.LocationId }
											into g
											select new
											{
												g.Key,
												Count = g.Sum(l => l.UnitCount),
												TotalValue = g.Sum(l => l.Amount.Value)
											};

			foreach (var l in inventoryLinesByGroup)
			{
				// Example: on hand 5, two lines of 3 and 4 units for the same item and location
				// give Count 7, so 5 - 7 = -2 and a result is added.
				var quantityOnHand = sapiInventoryPoolRepository.GetQuantityOnHandByItemAndLocation(unitOfWork, l.Key.ItemId.Value, l.Key.LocationId.Value);
				var quantityOnHandAfterDelete = quantityOnHand - (double)l.Count;
				if (!allowNegativeInventory)
				{
					if (quantityOnHandAfterDelete < 0)
					{
						// The item number becomes the message parameter for the single-location
						// error.
						var errorCode = sapiItemRepository.GetItemNumberByItemId(unitOfWork, l.Key.ItemId.Value);
						var result = new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCode.InventoryNegative, Parameters = new[] { errorCode } };

						// When more than one location exists, the result is replaced by the
						// location-specific code, which carries no parameters.
						if (sapiLocationRepository.ItemCount(unitOfWork) > 1)
						{
							result = new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCode.InventoryNegativeForItemAtLocation };
						}

						results.Add(result);
					}
				}
				else
				{
					// The same negative test as above, but only as an information message, so the
					// delete can still go ahead.
					if (quantityOnHandAfterDelete < 0)
					{
						var result = new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCode.InventoryNegativeWarning, Severity = Severity.Information };

						if (sapiLocationRepository.ItemCount(unitOfWork) > 1)
						{
							result = new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCode.InventoryNegativeByItemAndLocationWarning, Severity = Severity.Information };
						}

						results.Add(result);
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Deletable only when the base rules allow it and the event is dated on or after the start
		/// of the financial year. An event one day before that start returns false.
		/// </summary>
		public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IReceiveItemEvent evt)
		{
			if (!base.EstablishIsFinanciallyDeletable(ds, evt))
			{
				return false;
			}

			var startOfFinancial = CompanyFile.AccountingProperties.StartOfFinancialYear;
			if (evt.DateOccurred < startOfFinancial) 
			{
				return false;
			}

			return true;
		}

		public IReceiveItemEventLine GetNewLine()
		{
			return ReceiveItemEventRepository.GetNewLine();
		}

		[RequiredFeature(ProductFeature.Purchases)]
		public IReceiveItemEvent GetNewReceiveItemFromPurchaseOrder(IPurchaseOrder order)
		{
			// Authorises, opens a unit of work for the call, delegates to the session overload and
			// disposes the session when the new event is returned.
			Authorize();
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				return GetNewReceiveItemFromPurchaseOrder(ds, (ISAPIPurchaseOrder)order);
			}
		}

		[RequiredFeature(ProductFeature.Purchases)]
		public ISAPIReceiveItemEvent GetNewReceiveItemFromPurchaseOrder(IDataSession ds, ISAPIPurchaseOrder order)
		{
			// Throws unless an items-received-not-invoiced default account is configured; that
			// account becomes the event's account, so the Value read below relies on this check.
			Authorize();
			if (!IsReceiveItemsAllowed())
			{
				throw new InvalidOperationException("'Receive Items Without a Supplier Bill' Not Set in preferences");
			}

			// Header fields, including currency and exchange rate, are copied from the order so
			// the receipt matches it.
			var reiEvent = Repository.GetNewItem();
			reiEvent.AccountId = ReceiveItemsAccountId().Value;
			reiEvent.EventId = order.EventId;
			reiEvent.CardId = order.CardId;
			reiEvent.CategoryId = order.CategoryId;
			reiEvent.DateOccurred = order.DateOccurred;
			reiEvent.Memo = order.Memo;
			reiEvent.ForeignCurrencyId = order.ForeignCurrencyId;
			reiEvent.ForeignCurrencyCode = order.ForeignCurrencyCode;
			reiEvent.CurrencyExchangeRate = order.CurrencyExchangeRate;
			// Links the event to the order either by object or by id, depending on whether the
			// order has been saved yet.
			ConnectPurchaseOrderToReceiveItemEvent(order, reiEvent);

			// Only purchase order item lines are copied; other order lines such as freight are
			// left out, and freight is posted separately from the order when journals are built.
			foreach (IPurchaseOrderItemLine line in order.Lines.Where(l => l is IPurchaseOrderItemLine))
			{
				var newLine = GetNewLine();
				newLine.ItemId = line.ItemId;
				newLine.JobId = line.JobId;
				newLine.AccountId = line.AccountId;
				newLine.LocationId = line.LocationId;
				newLine.Description = line.Description;
				newLine.UnitAmount.Value = line.UnitAmount.Value;
				newLine.UnitAmountForeign = line.UnitAmountForeign;
				newLine.UnitCount = line.UnitCount;
				((ReceiveItemEventLine)newLine).PurchaseOrderItemLineId = line.Id;
				newLine.Amount.Value = line.Amount.Value;
				newLine.AmountForeign = line.AmountForeign;
				reiEvent.Lines.Add(newLine);
			}

			return reiEvent;
		}

		public IReceiveItemEvent GetItemByOrderId(IDataSession ds, int orderId)
		{
			return ReceiveItemEventRepository.GetItemByOrderId((IUnitOfWork)ds, orderId);
		}

		public void SetReceiveItemEventToNonEditable(IDataSession ds, int receiveEventId)
		{
			ReceiveItemEventRepository.SetReceiveItemEventToNonEditable((IUnitOfWork)ds, receiveEventId);
		}

		public IReceiveItemEvent GetDuplicateReceiveItemEvent(IReceiveItemEvent receiveItemEvent)
		{
			return ReceiveItemEventRepository.GetDuplicateItem((ISAPIReceiveItemEvent)receiveItemEvent);
		}

		public void UnlinkReceiveItemEventLineToPurchaseOrderItemLine(IDataSession ds, int receiveItemId)
		{
			ReceiveItemEventRepository.UnlinkReceiveItemEventLineToPurchaseOrderItemLine((IUnitOfWork)ds, receiveItemId);
		}

		public bool IsReceiveItemHasReversalByReceiveItemId(IDataSession ds, int receiveItemId)
		{
			return ReceiveItemEventRepository.IsReceiveItemHasReversalByReceiveItemId((IUnitOfWork)ds, receiveItemId);
		}

		public bool IsReceiveItemHasReversalByOrderId(IDataSession ds, int orderId)
		{
			return ReceiveItemEventRepository.IsReceiveItemHasReversalByOrderId((IUnitOfWork)ds, orderId);
		}

		public bool IsReceiveItemReversalByReceiveItemId(IDataSession ds, int receiveItemId)
		{
			return ReceiveItemEventRepository.IsReceiveItemReversalByReceiveItemId((IUnitOfWork)ds, receiveItemId);
		}

		public bool IsReceiveItemReversalByOrderId(IDataSession ds, int orderId)
		{
			return ReceiveItemEventRepository.IsReceiveItemReversalByOrderId((IUnitOfWork)ds, orderId);
		}

		public IReceiveItemEvent GetItemByOrderId(int orderId)
		{
			Authorize();
			// Reads through a summary data session and returns a null event as is.
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				var riEvent = this.GetItemByOrderId(ds, orderId);
				// The lines must be loaded while the session is still open, because the returned
				// event is used after disposal.
				LazyLoadRequiredOptions(riEvent); //this has to be called before the ds is disposed
				return riEvent;
			}
		}

		/// <summary>
		/// Reading Lines forces the lazy collection to load; the value itself is discarded. A null
		/// event is ignored.
		/// </summary>
		private static void LazyLoadRequiredOptions(IReceiveItemEvent riEvent)
		{
			if (riEvent != null)
			{
				var unused = riEvent.Lines;
			}
		}

		public void UnlinkReceiveItemEventLineToPurchaseOrderItemLine(int receiveItemId)
		{
			// Each wrapper below opens and disposes its own summary session around one repository
			// call. Only the unlink call passes false; the read-only checks pass true.
			using (var ds = CompanyFile.GetSummaryDataSession(false))
			{
				this.UnlinkReceiveItemEventLineToPurchaseOrderItemLine(ds, receiveItemId);
			}
		}

		public bool IsReceiveItemHasReversalByReceiveItemId(int receiveItemId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				return this.IsReceiveItemHasReversalByReceiveItemId(ds, receiveItemId);
			}
		}

		public bool IsReceiveItemHasReversalByOrderId(int orderId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				return this.IsReceiveItemHasReversalByOrderId(ds, orderId);
			}
		}

		public bool IsReceiveItemReversalByReceiveItemId(int receiveItemId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				return this.IsReceiveItemReversalByReceiveItemId(ds, receiveItemId);
			}
		}

		public bool IsReceiveItemReversalByOrderId(int orderId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(true))
			{
				return this.IsReceiveItemReversalByOrderId(ds, orderId);
			}
		}

		public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
		{
			// True when at least one receive-item event references the job.
			return ReceiveItemEventRepository.GetEventByJobIdCount((IUnitOfWork)ds, jobId) > 0;
		}

		/// <summary>
		/// Clears the job only on lines that reference it, leaving other lines unchanged, and saves
		/// each affected event without running validation.
		/// </summary>
		public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
		{
			var events = ReceiveItemEventRepository.GetEventByJobId((IUnitOfWork)ds, jobId);

			foreach (var item in events)
			{
				foreach (var reiLine in item.Lines.Where(line => line.JobId == jobId))
				{
					reiLine.JobId = null;
				}

				UpdateItemWithNoValidation(ds, item);
			}
		}

		/// <summary>
		/// True when the count of events matching the category criterion is above zero.
		/// </summary>
		public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
			var query = new ReceiveItemEventQuery();
			query.Add(new ReceiveItemCategoryIdCriterion(categoryId));
			return ReceiveItemEventRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
		}

		/// <summary>
		/// Clears the header category on every matching event and saves each one without
		/// validation.
		/// </summary>
		public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
		{
			var events = GetEventsReferenceCategoryId(ds, categoryId);
			foreach (var item in events)
			{
				item.CategoryId = null;
				UpdateItemWithNoValidation(ds, item);
			}
		}

		/// <summary>
		/// Previews the journal for an event plus a purchase order freight line. A non-reversal is
		/// cloned before remainders are distributed, so the caller's event is not changed; a
		/// reversal is previewed as is.
		/// </summary>
		public IEnumerable<IJournalTransaction> PreviewEventWithPO(IReceiveItemEvent receiveItemEvent, IPurchaseOrderFreightLine purchaseOrderReceiveItemEventFrieghtLine)
		{
			var newReceiveItemEvent = receiveItemEvent;

			if (!receiveItemEvent.IsReversal)
			{
				newReceiveItemEvent = ((ISAPIReceiveItemEvent)receiveItemEvent).Clone();
				DistributeRemainderHelper.DistributeRemainders(newReceiveItemEvent.Lines.OfType<ReceiveItemEventLine>(), newReceiveItemEvent);
			}

			var accountingItems = PreviewEvent(newReceiveItemEvent);

			var firstTransaction = accountingItems.FirstOrDefault();

			// Freight is added only when at least one transaction was produced and the freight
			// amount is non-zero.
			if (firstTransaction != null && purchaseOrderReceiveItemEventFrieghtLine.Amount.Value != decimal.Zero)
			{
				var accountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightAccount).AccountId;
				var amount = purchaseOrderReceiveItemEventFrieghtLine.Amount.Value;
				// A missing foreign freight amount counts as 0.
				var amountForeign = purchaseOrderReceiveItemEventFrieghtLine.AmountForeign ?? 0;
				 
				// The same amount is credited and then debited to the freight account, so the pair
				// nets to zero on that account within the transaction.
				AppendFreightJournalLine((ISAPIJournalTransaction)firstTransaction, accountId, amount, amountForeign, true);
				AppendFreightJournalLine((ISAPIJournalTransaction)firstTransaction, accountId, amount, amountForeign, false);
			}

			return accountingItems;
		}

		private IIntJournalService JournalRecordService
		{
			get
			{
				// Creates the journal service on the first read and stores it in _journalService
				// for later reads.
				return this._journalService ?? (this._journalService = CompanyFile.Application.CreateService<IIntJournalService>(this.CompanyFile));
			}
		}

		/// <summary>
		/// Builds the posting for an event: header fields from the event, the accrual line first,
		/// then one asset line per event line.
		/// </summary>
		protected override ISAPIJournalTransaction CreateJournalTransaction(IReceiveItemEvent accountingEvent)
		{
			var journalTransaction = (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(SourceJournalType.ReceiveItems, accountingEvent.DateOccurred);
			journalTransaction.Description = accountingEvent.Memo;
			journalTransaction.EventIdentifier = accountingEvent.EventId;
			journalTransaction.ForeignCurrencyId = accountingEvent.ForeignCurrencyId;
			journalTransaction.ForeignCurrencyCode = accountingEvent.ForeignCurrencyCode;

			this.AddAccountsPayableAccrualJournalLine(accountingEvent, journalTransaction);

			this.AddAssetAccountJournalLines(journalTransaction, accountingEvent);

			if (accountingEvent.SourcePurchaseOrderId.HasValue)
			{
				// The source order is loaded through the purchase order service so its freight
				// lines can be summed. A null foreign amount counts as 0.
				var order = CompanyFile.Application.CreateService<ISAPIPurchaseOrderService>(CompanyFile).GetItemById(accountingEvent.SourcePurchaseOrderId.Value);
				var freightAmount = order.Lines.OfType<PurchaseOrderFreightLine>().Sum(x => ((PurchaseOrderFinancialLine)x).Amount.Value);
				var freightAmountForeign = order.Lines.OfType<PurchaseOrderFreightLine>().Sum(x => ((PurchaseOrderFinancialLine)x).AmountForeign ?? 0m);

				// No freight lines, or freight totalling zero, adds nothing. Otherwise a credit
				// and a debit of the summed freight go to the default freight account.
				if (freightAmount != decimal.Zero)
				{
					// Add Freight Journal Lines
					AppendFreightJournalLine(journalTransaction, CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightAccount).AccountId, freightAmount, freightAmountForeign, true);
					AppendFreightJournalLine(journalTransaction, CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightAccount).AccountId, freightAmount, freightAmountForeign, false);
				}
			}

			return journalTransaction;
		}

		/// <summary>
		/// Builds one journal line for the given account and side, then consolidates it into the
		/// transaction, passing false as the third argument.
		/// </summary>
		private void AppendFreightJournalLine(ISAPIJournalTransaction journalTransaction, int? liabilityItemReceiptAccountId, decimal amount, decimal amountForeign, bool isCredit)
		{
			var journalLine = CompanyFile.Application.CreateService<IIntJournalService>(this.CompanyFile).GetNewJournalLine();
			journalLine.Amount.Value = amount;
			journalLine.AmountForeign = amountForeign;
			journalLine.IsCredit = isCredit;
			journalLine.AccountId = liabilityItemReceiptAccountId;

			JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine, false);
		}

		protected void AddAssetAccountJournalLines(ISAPIJournalTransaction journalTransaction, IReceiveItemEvent receiveItemEvent)
		{
			foreach (var eventLine in receiveItemEvent.Lines)
			{
				this.AddAssetJournalLine(journalTransaction, eventLine);
			}
		}

		/// <summary>
		/// Each event line becomes a journal line built with false as the second argument and is
		/// consolidated into the transaction.
		/// </summary>
		protected void AddAssetJournalLine(ISAPIJournalTransaction journalTransaction, IFinanceLine line)
		{
			JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, this.CreateNewJournalLine(line, false));
		}

		/// <summary>
		/// Posts the event total to the event's account as a single line using absolute values. A
		/// total of 0 or more is a credit; a negative total such as -150 becomes a debit of 150.
		/// </summary>
		protected void AddAccountsPayableAccrualJournalLine(IReceiveItemEvent accountingEvent, ISAPIJournalTransaction journalTransaction)
		{
			var amount = Math.Abs(accountingEvent.Amount.Value);
			var amountForeign = Math.Abs(accountingEvent.AmountForeign ?? 0);
			var isCredit = accountingEvent.Amount.Value >= 0;

			var journalLine = ((IIntJournalService)JournalServiceInstance).GetNewJournalLine(accountingEvent.AccountId.Value, amount, amountForeign, isCredit, (int?)null, accountingEvent.Memo, (decimal?)null);

			JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine);
		}

		private IEnumerable<ISAPIReceiveItemEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
		{
			var query = new ReceiveItemEventQuery();
			query.Add(new ReceiveItemCategoryIdCriterion(categoryId));

			return ReceiveItemEventRepository.GetItems((IUnitOfWork)ds, query);
		}

		/// <summary>
		/// An unsaved order has no id yet, so the event holds the order object itself; a saved
		/// order is linked through SourcePurchaseOrderId.
		/// </summary>
		private static void ConnectPurchaseOrderToReceiveItemEvent(IPurchaseOrder newOrder, ISAPIReceiveItemEvent businessEvent)
		{
			if (newOrder.Id.IsNew())
			{
				((ReceiveItemEvent)businessEvent).PurchaseOrder = (PurchaseOrder)newOrder;
			}
			else
			{
				businessEvent.SourcePurchaseOrderId = newOrder.Id;
			}
		}

		/// <summary>
		/// True when the items-received-not-invoiced default account setting has an account
		/// assigned.
		/// </summary>
		private bool IsReceiveItemsAllowed()
		{
			return CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().Where(a => a.SettingType == DefaultAccountSettingType.ItemsReceivedNotInvoicedAccount).FirstOrDefault().AccountId != null;
		}

		/// <summary>
		/// Returns the same setting's account id, or null when none is assigned.
		/// </summary>
		private int? ReceiveItemsAccountId()
		{
			return CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().Where(a => a.SettingType == DefaultAccountSettingType.ItemsReceivedNotInvoicedAccount).FirstOrDefault().AccountId;
		}

		/// <summary>
		/// Remainders are distributed only for non-reversals and before the base insert, so the
		/// saved lines already carry the adjusted amounts. The contact log and standard-cost update
		/// then run in the same session.
		/// </summary>
		protected override void OnInsertEvent(IDataSession ds, IReceiveItemEvent eventToInsert)
		{
			if (!eventToInsert.IsReversal)
			{
				DistributeRemainderHelper.DistributeRemainders(eventToInsert.Lines.OfType<ReceiveItemEventLine>(), eventToInsert);
			}

			base.OnInsertEvent(ds, eventToInsert);
			this.CreateContactLog(ds, eventToInsert);
			this.UpdateItemStandardCost(ds, eventToInsert);
		}

		/// <summary>
		/// Unlike insert, update distributes remainders for every event, including reversals.
		/// </summary>
		protected override void OnUpdateEvent(IDataSession ds, IReceiveItemEvent editedEvent)
		{
			DistributeRemainderHelper.DistributeRemainders(editedEvent.Lines.OfType<ReceiveItemEventLine>(), editedEvent);

			base.OnUpdateEvent(ds, editedEvent);
			this.CreateContactLog(ds, editedEvent);

			this.UpdateItemStandardCost(ds, editedEvent);
		}

		/// <summary>
		/// Seeds a standard cost for each distinct item on the event that is purchased and has both
		/// a last purchased price and a standard cost of zero. Items with a cost already set are
		/// left alone.
		/// </summary>
		private void UpdateItemStandardCost(IDataSession ds, IReceiveItemEvent eventToInsert)
		{
			var itemService = CompanyFile.Application.CreateService<ISAPIItemService>(CompanyFile);
			// retrieve items which have to set standard cost
			var itemIds = eventToInsert.Lines.Where(e => e.ItemId.HasValue).Select(e => e.ItemId).Distinct();

			foreach (var nItemId in itemIds)
			{
				var itemId = nItemId.Value;
				var item = itemService.GetItemById(ds, itemId);

				if (item.IsPurchased && item.PurchasedItem.LastPurchasedPrice == decimal.Zero && item.PurchasedItem.StandardCost == decimal.Zero)
				{
					// Sums amount and quantity across all lines for the item. Example: 10 units
					// for 25.00 plus 5 units for 12.50 gives 37.50 / 15 = 2.50.
					var totalAmount = new decimal();
					var totalQuantity = new decimal();

					foreach (var line in eventToInsert.Lines.Where(line => line.ItemId == itemId))
					{
						totalAmount += line.Amount.Value;
						totalQuantity += line.UnitCount;
					}

					// A zero total quantity would divide by zero, and a cost that rounds to zero
					// would leave the item unchanged, so both cases skip the update.
					if (!(totalQuantity == decimal.Zero))
					{
						var computedStandardCost = RoundingUtility.Round(totalAmount / totalQuantity, 2);

						if (computedStandardCost != decimal.Zero)
						{
							item.PurchasedItem.StandardCost = computedStandardCost;
							itemService.UpdateItem(ds, item, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes a contact log only when the auto-log-for-purchases preference is on and the event
		/// has a card. The note holds the event id and the total formatted with the current
		/// culture's currency format.
		/// </summary>
		private void CreateContactLog(IDataSession ds, IReceiveItemEvent item)
		{
			var companyPreferencesService = (IIntCompanyPreferences)CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences();
			if (companyPreferencesService.AutoLogForPurchases)
			{
				if (item.CardId.HasValue)
				{
					var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
					var contactLog = contactLogService.GetNewItem(ds, item.CardId.Value);
					contactLog.ContactDate = item.DateOccurred;
					var amount = item.Amount.Value;
					var amountInString = amount.ToString("C");
					contactLog.Notes = string.Format("Receive Item. {0} for {1}", item.EventId, amountInString);
					contactLogService.InsertItem(ds, contactLog, true);
				}
			}
		}

		/// <summary>
		/// After the base delete, any reversal reference that points at the deleted event is
		/// cleared.
		/// </summary>
		protected override void OnDeleteEvent(IDataSession ds, IReceiveItemEvent eventToDelete)
		{
			base.OnDeleteEvent(ds, eventToDelete);
			RemoveReversalReferenceToEvent(ds, eventToDelete);
		}

		private void RemoveReversalReferenceToEvent(IDataSession ds, IReceiveItemEvent eventToDelete)
		{
			ReceiveItemEventRepository.RemoveReversalReferenceToEvent((IUnitOfWork)ds, eventToDelete.Id);
		}

		/// <summary>
		/// The reversal built by the base class is linked back to the original through
		/// ReversedReceiveItemEventId.
		/// </summary>
		public override IReceiveItemEvent GetReversal(IReceiveItemEvent originalEvent)
		{
			var reversalReiEvent = base.GetReversal(originalEvent);
			((ISAPIReceiveItemEvent)reversalReiEvent).ReversedReceiveItemEventId = originalEvent.Id;
			return reversalReiEvent;
		}

		/// <summary>
		/// Opens and disposes its own unit of work around the repository lookup.
		/// </summary>
		public int GetReceiveItemIdByOrderId(int orderId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(false))
			{
				return ReceiveItemEventRepository.GetReceiveItemIdByOrderId(ds, orderId);
			}
		}

		/// <summary>
		/// Returns the id of the event that reverses the given one, or null, read through its own
		/// summary session.
		/// </summary>
		public int? GetReversalReceiveItemIdByReceiveItemId(int receiveItemId)
		{
			using (var ds = CompanyFile.GetSummaryDataSession(false))
			{
				return ReceiveItemEventRepository.GetReversalReceiveItemIdByReceiveItemId(ds, receiveItemId);
			}
		}
	}
}
