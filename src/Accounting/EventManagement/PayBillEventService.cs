/*
 * Manages bill-payment events: inserting, updating and deleting them, and keeping the bills,
 * purchase orders, supplier card balances and identifier sequences they touch in step with each
 * payment. Inserts run inside a transaction scope. Reversals first recalculate supplier
 * allocations, then the other events get remainders distributed and gain or loss allocated, then
 * the base insert runs, and the events it returns get card balance, history and allocation
 * updates. Deletes undo these effects line by line, and the editability checks combine the base
 * rules with electronic processing, bank deposit and converted-order checks. The repository cast
 * is cached in a field the first time GetRepository is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    [RegisterProfiledType(typeof(IPayBillEventService), ProductCode.Normal, ComplianceRegion.Standard)]
    [EndpointContract(typeof(IIntPayBillEventService))]
	public class PayBillEventService :
		BaseTransferEventManagementService<IPayBillEvent, ISAPIPayBillEvent>,
        ISAPIPayBillEventService, IPayBillEventService
	{
        /// <summary>
        /// Null until GetRepository first runs, after which it holds the base Repository cast to
        /// the bill-payment repository type.
        /// </summary>
        private IPayBillEventRepository _repository;

		/// <summary>
		/// Property names taken from lambda expressions. OnUpdateEvent passes the account, date and
		/// EventId names (the EventId one under the cheque field name) to IsPropertyDirty.
		/// PerformUpdateValidation uses the rest as its allowed-change and mandatory lists.
		/// </summary>
		private static readonly string PayBillEventAccountIdFieldName = ObjectDescriber.GetName<IPayBillEvent, int?>(b => b.AccountId);
		private static readonly string PayBillEventDateOccurredFieldName = ObjectDescriber.GetName<IPayBillEvent, DateTime>(b => b.DateOccurred);
		private static readonly string PayBillEventChequeFieldName = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.EventId);
		private static readonly string PayBillEventDeliveryMethodPropName = ObjectDescriber.GetName<IPayBillEvent, DocumentAction>(b => b.DocumentActionIntended);
        private static readonly string PayBillEventChequeAlreadyPrintedPropName = ObjectDescriber.GetName<IPayBillEvent, bool>(b => b.ChequeAlreadyPrinted);
        private static readonly string PayBillEventMemoPropName = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.Memo);
        /// <summary>
        /// A literal rather than a name read from the interface, so the compiler does not check it
        /// against any IPayBillEvent member.
        /// </summary>
        private const string PayBillEventDeliveryIntentionPropName = "DeliveryIntention";
		private static readonly string PayBillEventAmountPropName = ObjectDescriber.GetName<IPayBillEvent, IAmount>(b => b.Amount);
		private static readonly string PayBillEventAllocatedAmountPropName = ObjectDescriber.GetName<IPayBillEvent, IAmount>(b => b.AllocatedAmount);

		public PayBillEventService(ICompanyFile cf)
			:base(cf)
		{
		}

		/// <summary>
		/// Only lines that are IFinanceLine go into the journal, which is tagged with the PayBill
		/// source journal type.
		/// </summary>
		protected override ISAPIJournalTransaction CreateJournalTransaction(IPayBillEvent accountingEvent)
		{
			return CreateJournalTransaction(accountingEvent, SourceJournalType.PayBill, accountingEvent.Lines.OfType<IFinanceLine>(), true);
		}

        /// <summary>
        /// Foreign-currency events that are not reversals are previewed using the object returned
        /// by Clone, so that remainder distribution and gain or loss allocation run on that object
        /// instead of the argument. The supplied transactions are handed to the allocator.
        /// Local-currency events and reversals are previewed as passed in.
        /// </summary>
        public IEnumerable<IJournalTransaction> PreviewEventMulticurrency(IPayBillEvent accountingEvent, IDictionary<int, IEnumerable<IJournalTransaction>> transactions)
        {
            var evt = accountingEvent;

            if (evt.ForeignCurrencyId.HasValue && !evt.IsReversal)
            {
                evt = ((ISAPIPayBillEvent)accountingEvent).Clone();

                DistributeRemaindersForPayBillEvent(evt);

                var allocator = new GainOrLossAllocator(CompanyFile);

                // The as-cast yields null if the cloned object is not the concrete PayBillEvent
                // type.
                allocator.ProcessPurchasesGainOrLoss(evt as PayBillEvent, transactions);
            }

            return PreviewJournal(evt);
        }

        /// <summary>
        /// Purchase-bill lines are sorted ahead of all other lines before remainders are spread.
        /// OrderBy is a stable sort, so lines keep their original order within each group.
        /// </summary>
        private void DistributeRemaindersForPayBillEvent(IPayBillEvent payBillEvent)
        {
            DistributeRemainderHelper.DistributeRemainders(
                            payBillEvent.Lines.OrderBy(a => a is IPayBillToPurchaseEventLine ? 0 : 1),
                            payBillEvent);
        }

        /// <summary>
        /// Each access asks the factory for the repository again and casts it. The cast throws
        /// InvalidCastException if another type comes back.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        private IPurchaseOrderRepository PurchaseOrderRepository
        {
            get { return (IPurchaseOrderRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>(); }
        }

		/// <summary>
		/// Insert hook. After the base step, each line's amount is added to the allocation of its
		/// bill or order as a new payment (isUpdate false), and a contact log may then be added for
		/// the card.
		/// </summary>
		protected override void OnInsertEvent(IDataSession ds, IPayBillEvent eventToInsert)
		{
			base.OnInsertEvent(ds, eventToInsert);
			ApplyPayments(ds, eventToInsert, false);

			AddContactLogForEveryCheque(ds, eventToInsert);
		}

		/// <summary>
		/// This overload discards the validation results and passes ignoreWarnings true, so only
		/// errors can stop the insert.
		/// </summary>
		public override IEnumerable<IPayBillEvent> InsertItems(IEnumerable<IPayBillEvent> items)
		{
	        IEnumerable<IValidationResult> validationResults;

			return InsertItems(items, out validationResults, true);
		}

        /// <summary>
        /// With results exposed, ignoreWarnings is false, so any warning makes the call return an
        /// empty sequence.
        /// </summary>
        public override IEnumerable<IPayBillEvent> InsertItems(IEnumerable<IPayBillEvent> items, out IEnumerable<IValidationResult> validationResults)
        {
            return InsertItems(items, out validationResults, false);
        }

        internal protected override IEnumerable<IPayBillEvent> InsertItems(IEnumerable<IPayBillEvent> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
		{
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                var result = PerformInsertItems(items, out validationResults, ignoreWarnings);

                // When warnings are not ignored and any are present, the method returns before
                // scope.Complete. The scope is then disposed without being completed.
                if (!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                    {
                        return Enumerable.Empty<IPayBillEvent>();
                    }
                }

                scope.Complete();

                return result;
            }
        }

        /// <summary>
        /// The order of steps matters. Reversal allocations are recalculated and submitted first.
        /// Then non-reversal events get remainders and gain or loss set before the base insert. The
        /// card and allocation updates run last, only on the events the insert returned.
        /// </summary>
        private IEnumerable<IPayBillEvent> PerformInsertItems(IEnumerable<IPayBillEvent> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
		{
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                // If any of the events are reversals, update here
                foreach (var item in items)
                {
                    if (item.IsReversal)
                    {
                        this.UpdateAllocationForSupplier(ds, item, ClosedVoucherUpdateType.PaidToDateRecalculated);
                    }
                }

                ds.SubmitChanges();

                // Before inserting we need to assign remainders
                foreach (var item in items.Where(item => !item.IsReversal))
                {
                    /* Need here a GainOrLoss allocation
                     * since we do not have yet an identifier, we use null id for that
                     */
                    DistributeRemaindersForPayBillEvent(item);

                    var allocator = new GainOrLossAllocator(CompanyFile);

                    // Unlike the preview path, no transactions dictionary is passed, because the
                    // event has no identifier yet.
                    allocator.ProcessPurchasesGainOrLoss(item as PayBillEvent);
                }

                IEnumerable<IPayBillEvent> eventTransactions;
                // Both branches submit the session right after the base insert. Only the
                // warning-sensitive branch then returns early, which skips every card and
                // allocation update below.
                if (ignoreWarnings)
                {
                    eventTransactions = base.InsertItems(items, out validationResults, true);
                    ds.SubmitChanges();
                }
                else
                {
                    eventTransactions = base.InsertItems(items, out validationResults, false);
                    ds.SubmitChanges();

                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                    {
                        return Enumerable.Empty<IPayBillEvent>();
                    }
                }

                // This loops over the events returned by the base insert, not over the input
                // items.
                foreach (var item in eventTransactions)
                {
                    if (item.CardId.HasValue)
                    {
                        // isDelete is false, so UpdateCardBalance applies the negated line total.
                        this.UpdateCardBalance(ds, item.CardId.Value, item, false); // Update balance
                        this.UpdateCardHistory(ds, item.CardId.Value, item);
                    }

                    // Reversals are left out here because their allocations were already
                    // recalculated before the insert.
                    if (!item.IsReversal)
                    {
                        this.UpdateAllocationForSupplier(ds, item, ClosedVoucherUpdateType.PaymentApplied);
                    }
                }

                ds.SubmitChanges();

                return eventTransactions;
            }
		}

		/// <summary>
		/// Only a change to the account, date or EventId runs the base update, the supplier
		/// allocation update and the card history update. Any other edit skips the whole block,
		/// including the base call.
		/// </summary>
		protected override void OnUpdateEvent(IDataSession ds, IPayBillEvent editedEvent)
		{
            ISAPIPayBillEvent updatedEvent = (ISAPIPayBillEvent)editedEvent;

            bool hasSpecialFieldsBeenUpdated = updatedEvent.IsPropertyDirty(PayBillEventAccountIdFieldName) ||
                                               updatedEvent.IsPropertyDirty(PayBillEventDateOccurredFieldName) ||
                                               updatedEvent.IsPropertyDirty(PayBillEventChequeFieldName);
		    if (hasSpecialFieldsBeenUpdated)
		    {
                base.OnUpdateEvent(ds, updatedEvent);

                UpdateAllocationForSupplier(ds, editedEvent, ClosedVoucherUpdateType.PaymentUpdated);

                if (editedEvent.CardId.HasValue)
                {
                    this.UpdateCardHistory(ds, editedEvent.CardId.Value, editedEvent);
                }
		    }
		}

		/// <summary>
		/// Delete undoes the insert effects in this order: recalculate supplier paid-to-date, give
		/// the payment back to the card balance, clear reversal links to this event, remove the
		/// bill and order allocations, pass the deleted ID to the JournalBillPayment sequence, and
		/// finally run the base delete.
		/// </summary>
		protected override void OnDeleteEvent(IDataSession ds, IPayBillEvent eventToDelete)
		{
			UpdateAllocationForSupplier(ds, eventToDelete, ClosedVoucherUpdateType.PaidToDateRecalculated);
			
			if (eventToDelete.CardId.HasValue)
			{
				this.UpdateCardBalance(ds, eventToDelete.CardId.Value, eventToDelete, true); // Update balance
			}
			RemoveReversalReferenceToEvent(ds, eventToDelete);
			RemovePayments(ds, eventToDelete);

			CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
				.SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.JournalBillPayment, eventToDelete.EventId);
            base.OnDeleteEvent(ds, eventToDelete);
		}

		private void RemoveReversalReferenceToEvent(IDataSession ds, IBusinessObject eventToDelete)
		{
			GetRepository().RemoveReversalReferenceToEvent((IUnitOfWork)ds, (int) eventToDelete.Id);
		}

		/// <summary>
		/// The reversal starts from a duplicate of the original and is reversed and linked back to
		/// it through ReversalBusinessEventId.
		/// </summary>
		public override IPayBillEvent GetReversal(IPayBillEvent originalEvent)
		{
			var tran = GetRepository().GetDuplicateItem((ISAPIPayBillEvent)originalEvent);
			tran.Reverse();
			tran.ReversalBusinessEventId = originalEvent.Id;

			// Should not be electronically processed, could be unprocessed here
			tran.IsElectronicallyProcessed = false;

			// Reset if the reversal is deposited.
			tran.IsDeposited = false;

			return tran;
		}

		/// <summary>
		/// True when at least one bill payment references the job.
		/// </summary>
		public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
		{
			return GetRepository().GetPayBillByJobIdCount((IUnitOfWork)ds, jobId) > 0;
		}

		/// <summary>
		/// Only line job IDs equal to jobId are set to null. The cast throws if a line is not
		/// PayBillEventLineBase. No update call follows here, unlike the category version below.
		/// </summary>
		public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
		{
			foreach (var evt in GetRepository().GetPayBillByJobId((IUnitOfWork)ds, jobId))
			{
				foreach (var line in evt.Lines)
				{
					var pl = (PayBillEventLineBase)line;
					if (pl.JobId == jobId)
					{
						pl.JobId = null;
					}
				}
			}
		}

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return GetRepository().GetPayBillByCategoryIdCount((IUnitOfWork)ds, categoryId) > 0;
        }

        /// <summary>
        /// Category is a header field, so each matching event is cleared and then saved through
        /// UpdateItemWithNoValidation.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var evt in GetRepository().GetPayBillByCategoryId((IUnitOfWork)ds, categoryId))
            {
                evt.CategoryId = null;
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        public IPayBillToPurchaseEventLine GetNewEventLine()
		{
			return GetRepository().GetNewPurchaseEventLine();
		}

		public IPayBillToPurchaseOrderLine GetNewOrderLine()
		{
			return GetRepository().GetNewPurchaseOrderLine();
		}

		public bool IsDuplicatePayBillEvent(IDataSession ds, string eventId, int? thisRecordId)
		{
			return GetRepository().IsDuplicatePayBillEvent((IUnitOfWork)ds, eventId, thisRecordId);
		}

		/// <summary>
		/// This overload uses the caller's session. The overload below opens and disposes its own
		/// summary session.
		/// </summary>
		public bool IsDuplicateChequeExists(IDataSession ds, IBaseTransferEvent eventToValidate)
		{
            return ((IPayBillEventRepository)Repository).IsDuplicateChequeExists((IUnitOfWork)ds, (ISAPIBaseTransferEvent)eventToValidate);
		}

		public bool IsDuplicateChequeExists(IBaseTransferEvent eventToValidate)
		{
            using (var ds = CompanyFile.GetSummaryDataSession(false))
			{
                return ((IPayBillEventRepository)Repository).IsDuplicateChequeExists(ds, (ISAPIBaseTransferEvent)eventToValidate);
			}
		}

		/// <summary>
		/// Nothing is logged for events without a card, or when the company preference
		/// AutoLogForCheques is off.
		/// </summary>
		protected void AddContactLogForEveryCheque(IDataSession ds, IPayBillEvent paymentEvent)
		{
            if (!paymentEvent.CardId.HasValue)
                return;
            
			var companyPreferences = (IIntCompanyPreferences) CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences();
			if (!companyPreferences.AutoLogForCheques)
			    return;
			
			var contactLogSvc = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);

			var newContactLog = contactLogSvc.GetNewItem(ds, paymentEvent.CardId.Value);
			newContactLog.ContactDate = paymentEvent.DateOccurred;
			// The "C" format uses the current culture's currency format. For example, an amount of
			// 150 and EventId 1023 give "Paid" followed by 150 in that format, then "; ID No.
			// 1023".
			var printableAmount = paymentEvent.Amount.Value.ToString("C");
			newContactLog.Notes = string.Format("Paid {0}; ID No. {1}", printableAmount, paymentEvent.EventId);

			contactLogSvc.InsertItem(ds, newContactLog, true);
		}

		/// <summary>
		/// Only purchase-bill lines count. Each adds its local amount plus gain or loss, and its
		/// foreign amount with null as 0. For example, lines of 100 with gain 2 and 50 with none
		/// total 152. That is applied as -152 on insert and +152 on delete.
		/// </summary>
		private void UpdateCardBalance(IDataSession ds, int cardId, IPayBillEvent payBillEvent, bool isDelete)
		{
			var total = default(decimal);
			var totalForeign = default(decimal);
			var cardBalanceSvc = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);

			foreach (var line in payBillEvent.Lines)
			{
				if (line is IPayBillToPurchaseEventLine)
				{
					total += (line.Amount.Value + line.GainLossAmount.GetValueOrDefault(0));
					totalForeign += line.AmountForeign.GetValueOrDefault(0);
				}
			}

			total = isDelete ? total : -total;
			cardBalanceSvc.UpdateCardBalance(ds, cardId, total);

			// The foreign balance is updated only for foreign-currency events, and it gets both
			// the signed local total and the signed foreign total.
			if (payBillEvent.ForeignCurrencyId.HasValue)
			{
				totalForeign = isDelete ? totalForeign : -totalForeign;
				cardBalanceSvc.UpdateCardBalanceForeign(ds, cardId, payBillEvent.ForeignCurrencyId.Value, total, totalForeign);
			}
		}

		protected void UpdateCardHistory(IDataSession ds, int cardId, IPayBillEvent payBillEvent)
		{
			Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile)
				.UpdateCardPaymentHistory(ds, cardId, payBillEvent);
		}

		/// <summary>
		/// The purchase service is called once per purchase-bill line, so a bill named on two lines
		/// is passed twice. Order lines are ignored.
		/// </summary>
		protected void UpdateAllocationForSupplier(IDataSession session, IPayBillEvent allocation, ClosedVoucherUpdateType updateType)
		{
			foreach (var line in allocation.Lines)
			{
				if (line is IPayBillToPurchaseEventLine)
				{
					var purchaseBillLine = (IPayBillToPurchaseEventLine)line;
					((ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile)).UpdateSupplierAverageDaysToPayAndSetDateClosedForPayBill(
						session, updateType, allocation, purchaseBillLine.PurchaseEventId);
				}
			}
		}

		private void RemovePayments(IDataSession ds, IPayBillEvent eventToDelete)
		{
			foreach (var line in eventToDelete.Lines)
			{
				DeletePayment(ds, eventToDelete.DateOccurred, line);
			}
		}

		/// <summary>
		/// A line is either a purchase-bill line or an order line. Any other line type is ignored.
		/// </summary>
		private void DeletePayment(IDataSession ds, DateTime dateOccurred, IPayBillEventLineBase paymentLine)
		{
			var billPurchaseLine = paymentLine as IPayBillToPurchaseEventLine;

			if (billPurchaseLine != null)
			{
				RemovePaymentForSale(ds, dateOccurred, billPurchaseLine);
				return;
			}

			var billOrderLine = paymentLine as IPayBillToPurchaseOrderLine;

			if (billOrderLine != null)
			{
				RemovePaymentForOrder(ds, billOrderLine);
			}
		}

		private void RemovePaymentForOrder(IDataSession ds,
			IPayBillToPurchaseOrderLine orderLine)
		{
			var purchaseOrderSvc = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
			var purchaseOrder = (ISAPIPurchaseOrder) purchaseOrderSvc.GetItemById(ds, orderLine.PurchaseOrderId);

			// Removing a foreign order payment converts the line's foreign amount at the order
			// rate and rounds away from zero. For example, 115.00 at a rate of 1.15 gives 100.00,
			// which is then negated. A missing foreign amount counts as 0, and a missing rate as
			// 1. When the order's foreign balance stands cleared, as after the payment that took
			// the rest of the local balance, the local paid to date instead goes back to the
			// foreign amount left paid, converted the same way, so no rounding remainder stays.
			var amount = -(purchaseOrder.IsForeignPurchase //if the order is foreign
				? (purchaseOrder.PaidToDateForeign == purchaseOrder.AmountForeign + purchaseOrder.EffectiveTaxAmountForeign //if its foreign balance is cleared
					? purchaseOrder.PaidToDate.Value - Math.Round(((purchaseOrder.PaidToDateForeign.GetValueOrDefault(0) - orderLine.AmountForeign.GetValueOrDefault(0)) / //take it back to the foreign amount left paid
						purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1)), 2, MidpointRounding.AwayFromZero)
					: Math.Round((orderLine.AmountForeign.GetValueOrDefault(0) / //use the actual foreign amount if it is there
						purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1)), //otherwise calculate the corresponding local amount.
						2, MidpointRounding.AwayFromZero))
				: orderLine.Amount.Value); //otherwise use the local amount

			// Negating the nullable foreign amount keeps null as null, so the foreign allocation
			// is left as null when the line has no foreign amount.
			purchaseOrderSvc.AddAllocationAmount(ds, orderLine.PurchaseOrderId, amount,
				-orderLine.AmountForeign);
		}

		/// <summary>
		/// Reverses the insert allocation: local amount plus gain or loss, and foreign amount with
		/// null as 0. For example, a line of 100 with gain 3 removes 103.
		/// </summary>
		private void RemovePaymentForSale(IDataSession ds, DateTime dateOccurred, IPayBillToPurchaseEventLine paymentLine)
		{
			var purchaseEventSvc = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
			purchaseEventSvc.AddAllocationAmount(ds, paymentLine.PurchaseEventId, -(paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault(0)),
				-(paymentLine.AmountForeign.GetValueOrDefault()));
		}

		/// <summary>
		/// The only call shown, from OnInsertEvent, passes isUpdate false.
		/// </summary>
		protected virtual void ApplyPayments(IDataSession ds, IPayBillEvent paymentEvent, bool isUpdate)
		{
			foreach (var line in paymentEvent.Lines)
			{
				ApplyPayment(ds, paymentEvent.DateOccurred, line, isUpdate);
			}
		}

		private void ApplyPayment(IDataSession ds, DateTime dateOccurred, IPayBillEventLineBase paymentLine, bool isUpdate)
		{
			var billPurchaseLine = paymentLine as IPayBillToPurchaseEventLine;

			if (billPurchaseLine != null)
			{
				ApplyPaymentForPurchase(ds, dateOccurred, billPurchaseLine, isUpdate);
				return;
			}

			var billOrderLine = paymentLine as IPayBillToPurchaseOrderLine;

			if (billOrderLine != null)
			{
				ApplyPaymentForOrder(ds, billOrderLine, isUpdate);
			}
		}

		private IPayBillEventRepository GetRepository()
		{
            return _repository ?? (_repository = (IPayBillEventRepository)Repository);
        }

		/// <summary>
		/// On update, the line's first-loaded amount is taken back and the current amount is added,
		/// in local currency only. On insert into a foreign order, the line either completes the
		/// foreign balance or is converted at the order rate.
		/// </summary>
		private void ApplyPaymentForOrder(IDataSession ds, IPayBillToPurchaseOrderLine orderLine, bool isUpdate)
		{
			var purchaseOrderSvc = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);

			if (isUpdate)
			{
				var loadedLine = (ISAPIPayBillToPurchaseOrderLine)orderLine;
				purchaseOrderSvc.AddAllocationAmount(ds, orderLine.PurchaseOrderId,
					-loadedLine.FirstLoadedLineAmount);

				purchaseOrderSvc.AddAllocationAmount(ds, orderLine.PurchaseOrderId, orderLine.Amount.Value);

				return;
			}

			var purchaseOrder = (ISAPIPurchaseOrder) purchaseOrderSvc.GetItemById(ds, orderLine.PurchaseOrderId);

			// When the lifted comparison matches, the whole local balance left is allocated so
			// that no rounding remainder stays. For example, amount 870 plus tax 130, with 600
			// paid, allocates 400. Otherwise the foreign amount is converted: 230 at rate 1.15
			// gives 200.00. A null paid-to-date makes the left side null, which equals only a null
			// total.
			var amount = purchaseOrder.IsForeignPurchase
				? (((purchaseOrder.PaidToDateForeign + //if the order is foreign, we use paid to date plus 
				 orderLine.AmountForeign.GetValueOrDefault(0)) == //the line foreign amount and check that against
				(purchaseOrder.AmountForeign +
				 purchaseOrder.EffectiveTaxAmountForeign)) //the sum of the total foreign amounts to see if we have 
					? //enough remaining to make the payment complete
					(purchaseOrder.Amount.Value + //if we are within that, then we use the local amount since
					 purchaseOrder.EffectiveTaxAmount.Value - //this is a partial payment and it will be fully completed using 
					 purchaseOrder.PaidToDate.Value) //the local amounts, otherwise...
					: Math.Round(
						(orderLine.AmountForeign.GetValueOrDefault(0) / //...we use the actual line foreign amount if it is there
						 purchaseOrder.CurrencyExchangeRate.GetValueOrDefault(1)), 2, MidpointRounding.AwayFromZero)) //otherwise calculate the corresponding local amount.
				: orderLine.Amount.Value; //otherwise use the local amount

					purchaseOrderSvc.AddAllocationAmount(ds, orderLine.PurchaseOrderId, amount,
				orderLine.AmountForeign);
		}

		/// <summary>
		/// The update path backs out the first-loaded amount with a foreign amount of 0 and adds
		/// the current local amount, without gain or loss. The insert path adds gain or loss, and
		/// passes the foreign amount only for foreign purchases.
		/// </summary>
		private void ApplyPaymentForPurchase(IDataSession ds, DateTime dateOccurred, IPayBillToPurchaseEventLine paymentLine, bool isUpdate)
		{
			var purchaseEventSvc = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);

			var purchase = (ISAPIPurchaseEvent)purchaseEventSvc.GetItemById(ds, paymentLine.PurchaseEventId);

			if (isUpdate)
			{
				purchaseEventSvc.AddAllocationAmount(ds, purchase,
					-((ISAPIPayBillToPurchaseEventLine)paymentLine).FirstLoadedLineAmount, 
					0);

				purchaseEventSvc.AddAllocationAmount(ds, purchase, paymentLine.Amount.Value);

				return;
			}

			purchaseEventSvc.AddAllocationAmount(ds, purchase, 
				paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault(0),
				purchase.IsForeignPurchase ? paymentLine.AmountForeign : null);
		}

		/// <summary>
		/// Each call opens and disposes its own unit of work to read the next formatted value of
		/// the account's sequence.
		/// </summary>
		public string GetNextEventId(int accountId)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile)
					.GetNextFormattedValue(ds, accountId);
			}
		}

		public string GetNextReversalEventId()
		{
			return GetSequenceNumber(IdentifierSequenceEventType.ReversingJournalTransaction);
		}

		private string GetSequenceNumber(IdentifierSequenceEventType eventType)
		{
			using (var ds = CompanyFile.GetNewUnitOfWork(true))
			{
				return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
					.GetNextFormattedValue(ds, eventType);
			}
		}

		/// <summary>
		/// Only fills a missing EventId. The reversal sequence is used when the event reverses
		/// another, or else the account sequence. With neither set, the ID stays empty.
		/// </summary>
		protected override void OnBeforeUpdateValidation(IDataSession ds, IPayBillEvent item)
		{
			if (string.IsNullOrEmpty(item.EventId))
			{
				// No ID. Use the reversal sequence, or else the account sequence, to get a new one.
				if (item.ReversalBusinessEventId.HasValue)
				{
					var idSeq = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
					item.EventId = idSeq.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReversingJournalTransaction);
				}
				else if (item.AccountId.HasValue)
				{
					var acctSeqSvc = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
					item.EventId = acctSeqSvc.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
				}
			}
		}

		/// <summary>
		/// A reversal with its own ID leaves the sequence alone. For an account-based event with a
		/// numeric ID, the account sequence is set to that value: "1045" sets it to 1045, while a
		/// non-numeric ID leaves it unchanged.
		/// </summary>
		protected override void OnBeforeInsertValidation(IDataSession ds, IPayBillEvent item)
		{
			if (item.ReversalBusinessEventId.HasValue)
			{
				if (string.IsNullOrEmpty(item.EventId))
				{
					var idSeq = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
					item.EventId = idSeq.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReversingJournalTransaction);	
				}
			}
			else if (item.AccountId.HasValue)
			{
				// Use account
				var seqSvc = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
				if (string.IsNullOrEmpty(item.EventId))
				{
					item.EventId = seqSvc.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
				}
				else
				{
					// Update with provided ID
					int eventId;
					if (int.TryParse(item.EventId, out eventId))
					{
						seqSvc.SetSequenceValue(ds, item.AccountId.Value, eventId);
					}
				}
			}
		}

		/// <summary>
		/// Returns false at the first failing check: the base rules, electronic processing (null
		/// counts as not processed), inclusion in a bank deposit, or a linked order converted to a
		/// bill.
		/// </summary>
		public override bool EstablishIsFinanciallyEditable(IDataSession ds, IPayBillEvent evt, bool? isIncludedInBankDeposit)
		{
			bool baseResult = base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit);

			if (!baseResult)
			{
				return false;
			}

			if (evt.IsElectronicallyProcessed.HasValue)
			{
				if (evt.IsElectronicallyProcessed.Value)
				{
					return false;
				}
			}

			// A supplied deposit flag decides the deposit check. Only when it is null is the
			// repository asked.
			if (isIncludedInBankDeposit.HasValue)
			{
				if (isIncludedInBankDeposit.Value)
				{
					return false;
				}
			}
			else
			{
				if (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIPayBillEvent)evt))
				{
					return false;
				}
			}

			var orderIds = evt.Lines.OfType<IPayBillToPurchaseOrderLine>().Select(x => x.PurchaseOrderId).ToList();
			// Events with no order lines pass without a repository call.
			return orderIds.Count <= 0 || !PurchaseOrderRepository.IsConvertedToBill((IUnitOfWork)ds, orderIds);
		}

		/// <summary>
		/// For saved events, the converted-order check runs in its own unit of work before the base
		/// check. New events go straight to the base check.
		/// </summary>
		public override bool IsFinanciallyEditable(IPayBillEvent evt)
		{
			if (!evt.IsNew)
			{
				var orderIds = evt.Lines.OfType<IPayBillToPurchaseOrderLine>().Select(x => x.PurchaseOrderId).ToList();
				if (orderIds.Count > 0)
				{
					using (var ds = CompanyFile.GetNewUnitOfWork(true))
					{
						if (PurchaseOrderRepository.IsConvertedToBill(ds, orderIds))
						{
							return false;
						}
					}
				}
			}
			return base.IsFinanciallyEditable(evt);
		}

		/// <summary>
		/// Unlike the edit check, the processing and deposit checks apply only to saved events, and
		/// the deposit state is always looked up.
		/// </summary>
		public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IPayBillEvent evt)
		{
			bool baseResult = base.EstablishIsFinanciallyDeletable(ds, evt);

			if (!baseResult)
			{
				return false;
			}

			if (!evt.IsNew)
			{
				if (evt.IsElectronicallyProcessed.HasValue)
				{
					if (evt.IsElectronicallyProcessed.Value)
					{
						return false;
					}
				}
			}

			if (!evt.IsNew)
			{
				if (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPIPayBillEvent)evt))
				{
					return false;
				}
			}

			var orderIds = evt.Lines.OfType<IPayBillToPurchaseOrderLine>().Select(x => x.PurchaseOrderId).ToList();
			return orderIds.Count <= 0 || !PurchaseOrderRepository.IsConvertedToBill((IUnitOfWork)ds, orderIds);
		}

		/// <summary>
		/// New events always return false. Saved events return true when they are transfers or when
		/// any of their orders has been converted to a bill.
		/// </summary>
		public bool IsLinkedToConvertedDeposit(IPayBillEvent evt)
		{
			if (!evt.IsNew)
			{
				//If the event is created in correction, it will be a transfer event
				if (((ISAPIPayBillEvent)evt).IsTransfer)
				{
					return true;
				}
				else
				{
					using (var ds = CompanyFile.GetNewUnitOfWork(true))
					{
						var orderIds = evt.Lines.OfType<IPayBillToPurchaseOrderLine>().Select(x => x.PurchaseOrderId).ToList();
						if (orderIds.Count > 0 && PurchaseOrderRepository.IsConvertedToBill(ds, orderIds))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IPayBillEvent itemToInsert)
		{
			// The cast throws InvalidCastException unless the base returns an IList. Results are
			// appended to that same list.
			var results = (IList<IValidationResult>)base.PerformInsertValidation(ds, itemToInsert);

			var purchaseEvtSvc = Application.CreateService<ISAPIPurchaseEventService>(CompanyFile);
			var purchaseOrderSvc = Application.CreateService<ISAPIPurchaseOrderService>(CompanyFile);

			// Each missing bill or order adds its own error. Both kinds use the same code and are
			// told apart only by PropertyName. ItemExists is called without the passed session.
			foreach (var line in itemToInsert.Lines.OfType<IPayBillToPurchaseEventLine>())
			{
				if (!purchaseEvtSvc.ItemExists(line.PurchaseEventId))
				{
					results.Add(new ValidationResult
					{
						BusinessObject = line,
						Code = ValidationCodes.PurchaseBillValidationErrorNoSuchBill,
						Severity = Severity.Error,
						PropertyName = "PurchaseEventId",
						Parameters = new object[] { line.Description }
					});
				}
			}

			foreach (var line in itemToInsert.Lines.OfType<IPayBillToPurchaseOrderLine>())
			{
				if (!purchaseOrderSvc.ItemExists(line.PurchaseOrderId))
				{
					results.Add(new ValidationResult
					{
						BusinessObject = line,
						Code = ValidationCodes.PurchaseBillValidationErrorNoSuchBill,
						Severity = Severity.Error,
						PropertyName = "PurchaseOrderId",
						Parameters = new object[] { line.Description }
					});
				}
			}

			return results;
		}

		protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IPayBillEvent itemToUpdate)
		{
			IList<IValidationResult> results = (IList<IValidationResult>)base.PerformUpdateValidation(ds, itemToUpdate);

			var whiteListedChangedProps = new List<string>
			{
				PayBillEventDeliveryMethodPropName,
				PayBillEventChequeAlreadyPrintedPropName,
				PayBillEventMemoPropName,
				PayBillEventDeliveryIntentionPropName
			};

			var mandatoryProps = new List<string>
			{
				PayBillEventAmountPropName,
				PayBillEventAllocatedAmountPropName
			};

			// Delivery method, cheque-printed flag, memo and delivery intention form the
			// allowed-change list, and Amount and AllocatedAmount are passed as mandatory.
			return CheckAndVerifyNonFinancialFieldValidations(results, whiteListedChangedProps, mandatoryProps, (IVerifiableProperty)itemToUpdate);
		}

		/// <summary>
		/// Opens a summary session inside a transaction scope, and submits before completing the
		/// scope.
		/// </summary>
		public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
		{
			using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
			{
				using (var ds = CompanyFile.GetSummaryDataSession(false))
				{
					UpdateDocumentAction(ds, ids, documentActionPerformed);
					ds.SubmitChanges();
				}

				scope.Complete();
			}
		}

		public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
		{
			GetRepository().UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);
		}

        /// <summary>
        /// IDs and cheque numbers are paired by position, so the counts must match. Two empty
        /// sequences only submit the session.
        /// </summary>
        public void UpdateChequeAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> chequeNumbers)
        {
            if (chequeNumbers.Count() != eventIds.Count())
            {
                throw new ArgumentException("chequeNumber count must match eventIds count.");
            }

            using (var ds = CompanyFile.GetSummaryDataSession(false))
            {
                int? bankAccountId = null;
                for (int i = 0; i < eventIds.Count(); i++)
                {
                    bankAccountId = GetRepository().UpdateChequeAlreadyPrinted(ds, eventIds.ElementAt(i), chequeNumbers.ElementAt(i));
                }

                // bankAccountId holds only the last call's result, so the sequence update follows
                // the last event's account, and a null from that call skips it. For example,
                // numbers "1001" and "1002" set that account's sequence to 1002.
                if (bankAccountId.HasValue)
                {
                    var lastEventId = eventIds.Count() -1;
                    int lastNumber;
                    // The sequence is set from the last cheque number when it is numeric; a
                    // non-numeric number leaves the sequence unchanged.
                    if (int.TryParse(chequeNumbers.ElementAt(lastEventId), out lastNumber))
                    {
                        CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile)
                        .SetSequenceValue(ds, bankAccountId.Value, lastNumber);
                    }
                }
                
                ds.SubmitChanges();
            }
        }

    }
}
