using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Services.OrderQuote;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <seealso cref="ISettlePurchaseReturnEventService" />
    /// <seealso cref="IIntSettlePurchaseReturnEventService" />
    /// <seealso cref="VALNEVIK.Huxley.BusinessLayer.API.Repositories.ISettlePurchaseReturnEventRepository" />
    [RegisterProfiledType(typeof(ISettlePurchaseReturnEventService))]
    [EndpointContract(typeof(IIntSettlePurchaseReturnEventService))]
    public class SettlePurchaseReturnEventService : BaseTransferEventManagementService<ISettlePurchaseReturnEvent, ISAPISettlePurchaseReturnEvent>,
        ISAPISettlePurchaseReturnEventService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettlePurchaseReturnEventService"/> class.
        /// </summary>
        /// <param name="cf">The cf.</param>
        public SettlePurchaseReturnEventService(ICompanyFile cf)
            : base(cf)
        { }

        private ISettlePurchaseReturnEventRepository SettlePurchaseReturnEventRepository
        {
            get
            {
                return (ISettlePurchaseReturnEventRepository)Repository;
            }
        }

        /// <summary>
        /// Creates the journal transaction for the given event.
        /// </summary>
        /// <param name="accountingEvent">The source accounting event source for which the journal transaction will be created.</param>
        /// <returns>
        /// A Journal Transaction representing the input accounting event.
        /// </returns>
        protected override ISAPIJournalTransaction CreateJournalTransaction(ISettlePurchaseReturnEvent accountingEvent)
        {
            return CreateJournalTransaction(accountingEvent, SourceJournalType.SettlePurchaseReturnEvent, accountingEvent.Lines.OfType<IFinanceLine>(), true, false);
        }

        /// <summary>
        /// Gets the Multicurrency journal transaction for the proposed accounting event without persisting it to the data store.
        /// </summary>
        /// <param name="accountingEvent">A new event for which the journal will be previewed.</param>
        /// <param name="transactions">The transactions.</param>
        /// <returns>A journal transaction representing the posting of the proposed event.</returns>
        public IEnumerable<IJournalTransaction> PreviewEventMulticurrency(ISettlePurchaseReturnEvent accountingEvent, IDictionary<int, IEnumerable<IJournalTransaction>> transactions)
        {
            ISettlePurchaseReturnEvent currentEvent = accountingEvent;
            if (currentEvent.ForeignCurrencyId.HasValue && !currentEvent.IsReversal)
            {
                // The event is cloned so that distributing remainders and gain or loss for the
                // preview never changes the caller's event.
                currentEvent = ((ISAPISettlePurchaseReturnEvent)currentEvent).Clone();
                DistributeRemaindersForSettlePurchaseReturnEvent(currentEvent);

                var gainOrLossAllocator = new GainOrLossAllocator(CompanyFile);
                ProcessGainOrLossForSettlePurchaseReturnEvent(gainOrLossAllocator, currentEvent, transactions);
            }

            return PreviewJournal(currentEvent);
        }

        /// <summary>
        /// Pre-insert work performed before the event has been committed to the database
        /// </summary>
        /// <param name="ds">Core unit of work interface</param>
        /// <param name="eventToInsert">Add this event to the database before returning</param>
        protected override void OnInsertEvent(IDataSession ds, ISettlePurchaseReturnEvent eventToInsert)
        {
            // The order matters: rounding must be applied before the payments and the allocated
            // amount.
            base.OnInsertEvent(ds, eventToInsert);
            ApplyRoundingPaymentAndAllocatedAmount(ds, eventToInsert);
            ApplyPayments(ds, eventToInsert);
            ApplyAllocatedAmount(ds, eventToInsert);
        }

        /// <summary>
        /// Corrects the voucher gain or loss for foreign, non-reversal returns. The same amount is
        /// moved off the first purchase line's purchase and onto the return's own purchase, so the
        /// total allocated across the two stays the same.
        /// </summary>
        private void ApplyRoundingPaymentAndAllocatedAmount(IDataSession ds, ISettlePurchaseReturnEvent eventToRound)
        {
            // Only foreign payments that are not reversals need the rounding adjustment
            if (eventToRound.IsReversal || !eventToRound.IsForeignPayment)
            {
                return;
            }

            var purchaseEventSvc = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            // A missing TransactionEventId is passed as id 0.
            var negativeEvent = purchaseEventSvc.GetItemById(ds, eventToRound.TransactionEventId ?? 0);
            var gainLossAmount = new GainOrLossAllocator(CompanyFile).GetNegativeEventVoucherGainLoss<ISettlePurchaseReturnEvent, SettlePurchaseReturnEvent, ISAPISettlePurchaseReturnEvent, IPurchaseEvent>((SettlePurchaseReturnEvent)eventToRound, negativeEvent);
            if (gainLossAmount != 0)
            {
                var referenceLine = eventToRound.Lines.OfType<SettlePurchaseReturnToPurchaseEventLine>().FirstOrDefault();
                if (referenceLine != null)
                {
                    // Only the first purchase line takes the adjustment, even when the event has
                    // several purchase lines. If there is no purchase line, only the return's
                    // purchase is adjusted.
                    purchaseEventSvc.AddAllocationAmount(ds, referenceLine.PurchaseEventId.Value, -gainLossAmount, 0);
                }

                purchaseEventSvc.AddAllocationAmount(ds, eventToRound.PurchaseEventId.Value, gainLossAmount, 0);
            }
        }

        /// <summary>
        /// Insert a number of Settle Purchase Return Event.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>The Settle Purchase Return Event that were inserted.</returns>
        public override IEnumerable<ISettlePurchaseReturnEvent> InsertItems(IEnumerable<ISettlePurchaseReturnEvent> items)
        {
            IEnumerable<IValidationResult> noResults;
            return InsertItems(items, out noResults, true);
        }

        /// <summary>
        /// Insert a number of Settle Purchase Return Event.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="validationResults">The validation results that were generated.</param>
        /// <returns>The Settle Purchase Return Event that were inserted.</returns>
        public override IEnumerable<ISettlePurchaseReturnEvent> InsertItems(
            IEnumerable<ISettlePurchaseReturnEvent> items,
            out IEnumerable<IValidationResult> validationResults)
        {
            return InsertItems(items, out validationResults, false);
        }

        /// <summary>
        /// Insert a number of Settle Purchase Return Event.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="validationResults">The validation results that were generated.</param>
        /// <param name="ignoreWarnings">If true, warnings will be ignored.  If false, no items will be inserted if a warning is encountered.</param>
        /// <returns>The Settle Purchase Return Event that were inserted.</returns>
        protected internal override IEnumerable<ISettlePurchaseReturnEvent> InsertItems(IEnumerable<ISettlePurchaseReturnEvent> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // All the inserts share one transaction scope. Returning without calling Complete
            // rolls back everything done inside it, including the reversal updates already
            // submitted.
            using (var transactionScope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                IEnumerable<ISettlePurchaseReturnEvent> list = PerformInsertItems(items, out validationResults, ignoreWarnings);

                if (!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                    {
                        return Enumerable.Empty<ISettlePurchaseReturnEvent>();
                    }
                }

                transactionScope.Complete();

                return list;
            }
        }

        private void DistributeRemaindersForSettlePurchaseReturnEvent(ISettlePurchaseReturnEvent settlePurchaseReturnEvent)
        {
            // Purchase lines are sorted ahead of other lines, so they are the first to take any
            // rounding remainder.
            DistributeRemainderHelper.DistributeRemainders(
                settlePurchaseReturnEvent.Lines.OrderBy(a => a is ISettlePurchaseReturnToPurchaseEventLine ? 0 : 1),
                settlePurchaseReturnEvent);
        }

        private void ProcessGainOrLossForSettlePurchaseReturnEvent(GainOrLossAllocator gainOrLossAllocator,  ISettlePurchaseReturnEvent settlePurchaseReturnEvent, IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
        {
            // Gain or loss on the purchases is worked out first, then gain or loss on the debit
            // note.
            gainOrLossAllocator.ProcessPurchasesGainOrLoss<ISettlePurchaseReturnEvent, SettlePurchaseReturnEvent, ISAPISettlePurchaseReturnEvent, ISettlePurchaseReturnEventLineBase, SettlePurchaseReturnToPurchaseEventLine, ISAPISettlePurchaseReturnEventLineBase, SettlePurchaseReturnEventLineBase>(
                    settlePurchaseReturnEvent as SettlePurchaseReturnEvent, transactions);
            gainOrLossAllocator.ProcessGainLossForDebitNote<ISettlePurchaseReturnEvent, SettlePurchaseReturnEvent, ISAPISettlePurchaseReturnEvent, ISettlePurchaseReturnEventLineBase, SettlePurchaseReturnToPurchaseEventLine, ISAPISettlePurchaseReturnEventLineBase, SettlePurchaseReturnEventLineBase>(
                settlePurchaseReturnEvent as SettlePurchaseReturnEvent);
        }

        private IEnumerable<ISettlePurchaseReturnEvent> PerformInsertItems(
            IEnumerable<ISettlePurchaseReturnEvent> items,
            out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings)
        {
            var settlePurchaseReturn = items as IList<ISettlePurchaseReturnEvent> ?? items.ToList();
            // Reversals first unwind the average days to pay and the closed dates, in their own
            // unit of work, before anything is inserted.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                foreach (var item in settlePurchaseReturn)
                {
                    if (item.IsReversal)
                    {
                        UpdateAllocationForSupplier(ds, item, ClosedVoucherUpdateType.ReverseAndDelete);
                    }
                }
                ds.SubmitChanges();
            }

            var gainOrLossAllocator = new GainOrLossAllocator(CompanyFile);
            // Reversals skip remainder and gain-or-loss processing, because their amounts are
            // taken as they stand.
            foreach (var item in items.Where(item => !item.IsReversal))
            {
                DistributeRemaindersForSettlePurchaseReturnEvent(item);
                ProcessGainOrLossForSettlePurchaseReturnEvent(gainOrLossAllocator, item);
            }

            IEnumerable<ISettlePurchaseReturnEvent> insertedItems;
            if (ignoreWarnings)
            {
                insertedItems = base.InsertItems(settlePurchaseReturn, out validationResults, true).ToList();
            }
            else
            {
                insertedItems = base.InsertItems(settlePurchaseReturn, out validationResults, false).ToList();
                // If warnings are not being ignored, any warning returns an empty result. The
                // supplier updates below are skipped, and the outer scope is never completed.
                if (validationResults.Any(x => x.Severity == Severity.Warning))
                {
                    return Enumerable.Empty<ISettlePurchaseReturnEvent>();
                }
            }

            // Average days to pay and closed dates are updated only after the insert, using the
            // inserted events. Reversals are skipped here because they were handled before the
            // insert.
            using (var ds = CompanyFile.GetNewUnitOfWork(false))
            {
                foreach (var item in insertedItems)
                {
                    if (!item.IsReversal)
                    {
                        UpdateAllocationForSupplier(ds, item, ClosedVoucherUpdateType.AddNewPayment);
                    }
                }

                ds.SubmitChanges();
            }

            return insertedItems;
        }

        /// <summary>
        /// Perform work after the event has been retrieved and updated, and after the event has been updated in the database
        /// </summary>
        /// <param name="ds">Core unit of work interface</param>
        /// <param name="editedEvent">The event that has been updated and committed to the database</param>
        protected override void OnUpdateEvent(IDataSession ds, ISettlePurchaseReturnEvent editedEvent)
        {
            base.OnUpdateEvent(ds, editedEvent);

            ApplyPayments(ds, editedEvent);
            ApplyAllocatedAmount(ds, editedEvent);

            // This method is separated from other apply methods because the update of average days to pay
            // has to happen after AmountOwingForeign has been updated on the purchaseevent
            UpdateAllocationForSupplier(ds, editedEvent, ClosedVoucherUpdateType.NewPayment);
        }

        /// <summary>
        /// Fetch and return a new reversal of the <see cref="ISettlePurchaseReturnEvent" />
        /// </summary>
        /// <param name="originalEvent">Event being duplicated</param>
        /// <returns>A new event that is a reversal of the original</returns>
        public override ISettlePurchaseReturnEvent GetReversal(ISettlePurchaseReturnEvent originalEvent)
        {
            var duplicate = GetRepository().GetDuplicateItem((ISAPISettlePurchaseReturnEvent)originalEvent);
            duplicate.Reverse();
            duplicate.ReversalBusinessEventId = originalEvent.Id;
            return duplicate;
        }

        /// <summary>
        /// Pre-delete work performed before the event has been deleted from the database
        /// </summary>
        /// <param name="ds">Core unit of work interface</param>
        /// <param name="eventToDelete">Delete this event from the database before returning</param>
        protected override void OnDeleteEvent(IDataSession ds, ISettlePurchaseReturnEvent eventToDelete)
        {
            // The supplier's average days to pay and the closed dates are unwound first, while the
            // event's lines are still available.
            UpdateAllocationForSupplier(ds, eventToDelete, ClosedVoucherUpdateType.ReverseAndDelete);

            RemovePayments(ds, eventToDelete);
            ApplyDeleteAllocatedAmount(ds, eventToDelete);

            // The sequence is rolled back only when this event's number was the last one issued,
            // so gaps left by older numbers stay as they are.
            CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.SettlePR, eventToDelete.EventId);
            base.OnDeleteEvent(ds, eventToDelete);

            // Runs after the base delete and clears ReversalBusinessEventId on every event that
            // points at the deleted one.
            RemoveReversalReferenceToEvent(ds, eventToDelete);
        }

        private void RemoveReversalReferenceToEvent(IDataSession ds, ISettlePurchaseReturnEvent eventToDelete)
        {
            var settlePurchaseReturn = SettlePurchaseReturnEventRepository.GetSettlePurchaseReturnByReversalParent(ds, eventToDelete.Id);
            foreach (var settlePurchaseReturnEvent in settlePurchaseReturn)
            {
                ((ISAPISettlePurchaseReturnEvent)settlePurchaseReturnEvent).ReversalBusinessEventId = null;
            }
        }

        private void UpdateAllocationForSupplier(IDataSession session, ISettlePurchaseReturnEvent allocation, ClosedVoucherUpdateType updateType)
        {
            foreach (var line in allocation.Lines)
            {
                var paymentLine = line as ISettlePurchaseReturnToPurchaseEventLine;
                if (paymentLine != null)
                {
                    var purchaseSrv = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
                    purchaseSrv.UpdateSupplierAverageDaysToPay(session, paymentLine.PurchaseEventId, updateType, allocation.DateOccurred);

                    // AddNewPayment and NewPayment set the closed date from this event. Every
                    // other update type, including ReverseAndDelete, recalculates the date as if
                    // the payment were deleted.
                    switch (updateType)
                    {
                        case ClosedVoucherUpdateType.AddNewPayment:
                        case ClosedVoucherUpdateType.NewPayment:
                            purchaseSrv.SetDateClosedForNewPayment(session, paymentLine.PurchaseEventId, allocation);
                            break;
                        default:
                            purchaseSrv.SetDateClosedForDeletedPayment(session, paymentLine.PurchaseEventId);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether any events reference a job ID
        /// </summary>
        /// <param name="ds">Unit of work interface</param>
        /// <param name="jobId">Job ID</param>
        /// <returns>True if any events reference the job ID, otherwise false</returns>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return GetRepository().GetSettlePurchaseReturnByJobIdCount(ds, jobId) > 0;
        }

        /// <summary>
        /// Removes any reference to the given job ID
        /// </summary>
        /// <param name="ds">Unit of work interface</param>
        /// <param name="jobId">Job ID</param>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var settlePurchaseReturnList = GetRepository().GetSettlePurchaseReturnByJobId(ds, jobId);
            foreach (var settlePurchaseReturn in settlePurchaseReturnList)
            {
                foreach (var line in settlePurchaseReturn.Lines)
                {
                    // The cast assumes every line derives from SettlePurchaseReturnEventLineBase.
                    // Any other line type throws an exception here.
                    var amountLine = (SettlePurchaseReturnEventLineBase)line;
                    if (amountLine.JobId == jobId)
                    {
                        amountLine.JobId = null;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether any events reference a category ID
        /// </summary>
        /// <param name="ds">Unit of work interface</param>
        /// <param name="categoryId">Category ID</param>
        /// <returns>True if any events reference the category ID, otherwise false</returns>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var settlePurchaseReturnByCategoryIdCount = GetRepository().GetSettlePurchaseReturnByCategoryIdCount(ds, categoryId);

            return settlePurchaseReturnByCategoryIdCount > 0;
        }

        /// <summary>
        /// Removes any reference to the given category ID
        /// </summary>
        /// <param name="ds">Unit of work interface</param>
        /// <param name="categoryId">Category ID</param>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var settlePurchaseReturnList = GetRepository().GetSettlePurchaseReturnByCategoryId(ds, categoryId);
            foreach (var settlePurchaseReturn in settlePurchaseReturnList)
            {
                settlePurchaseReturn.CategoryId = null;
            }

        }

        /// <summary>
        /// Return an empty new line for adding new purchase
        /// </summary>
        /// <returns>A new Settle Purchase Return To Purchase eventLine</returns>
        public ISettlePurchaseReturnToPurchaseEventLine GetNewPurchaseEventLine()
        {
            return GetRepository().GetNewEventLine();
        }

        /// <summary>
        /// Return an empty new line for adding new order
        /// </summary>
        /// <returns>A new Settle Purchase Return To Order eventLine</returns>
        public ISettlePurchaseReturnToPurchaseOrderLine GetNewPurchaseOrderLine()
        {
            return GetRepository().GetNewOrderLine();
        }

        /// <summary>
        /// Determines whether the specified event identifier is duplicate.
        /// </summary>
        /// <param name="ds">Database unitofwork connection.</param>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="thisRecordId">The unique identifier of record in the database.</param>
        /// <returns>true if the specified event identifier is duplicate; otherwise, false.</returns>
        public bool IsDuplicateSettlePurchaseReturnEvent(IDataSession ds, string eventId, int? thisRecordId)
        {
            return GetRepository().IsDuplicateSettlePurchaseReturnEvent(ds, eventId, thisRecordId);
        }

        /// <summary>
        /// Gets an entity service that accesses the entity's data
        /// </summary>
        /// <returns>Entity service.</returns>
        private ISettlePurchaseReturnEventRepository GetRepository()
        {
            return (ISettlePurchaseReturnEventRepository)Repository;
        }

        private void RemovePayments(IDataSession ds, ISettlePurchaseReturnEvent eventToDelete)
        {
            foreach (var paymentLine in eventToDelete.Lines)
            {
                DeletePayment(ds, paymentLine);
            }
        }

        private void DeletePayment(IDataSession ds, ISettlePurchaseReturnEventLineBase paymentLine)
        {
            var paymentLineForPurchase = paymentLine as ISettlePurchaseReturnToPurchaseEventLine;
            if (paymentLineForPurchase != null)
            {
                RemovePaymentForPurchase(ds, paymentLineForPurchase);
                return;
            }

            var paymentLineForOrder = paymentLine as ISettlePurchaseReturnToPurchaseOrderLine;
            if (paymentLineForOrder != null)
            {
                RemovePaymentForOrder(ds, paymentLineForOrder);
            }
        }

        /// <summary>
        /// Remove order payment when invoice is deleted or an event line removed from invoice.
        /// </summary>
        /// <param name="ds">Database unit of work</param>
        /// <param name="orderLine">The line to be voided</param>
        private void RemovePaymentForOrder(IDataSession ds, ISettlePurchaseReturnToPurchaseOrderLine orderLine)
        {
            var order = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
            var orderData = (ISAPIPurchaseOrder)order.GetItemById(ds, orderLine.PurchaseOrderId);

            // On delete the foreign amount is converted at the order's rate and rounded to 2
            // places. When the order's foreign balance stands cleared, as after the final payment
            // that took the remaining balance in ApplyPaymentForOrder, the local paid to date
            // instead goes back to the foreign amount left paid, converted the same way, so no
            // rounding remainder stays.
            decimal Amount = orderData.IsForeignPurchase
                ? (orderData.PaidToDateForeign == (orderData.AmountForeign + orderData.EffectiveTaxAmountForeign)
                    ? orderData.PaidToDate.Value - Math.Round((((orderData.PaidToDateForeign ?? 0) - (orderLine.AmountForeign ?? 0)) / (orderData.CurrencyExchangeRate ?? 1)), 2, MidpointRounding.AwayFromZero)
                    : Math.Round(((orderLine.AmountForeign ?? 0)/(orderData.CurrencyExchangeRate ?? 1)), 2, MidpointRounding.AwayFromZero))
                : orderLine.Amount.Value;

            order.AddAllocationAmount(ds, orderLine.PurchaseOrderId, -Amount, -orderLine.AmountForeign);
        }

        private void RemovePaymentForPurchase(IDataSession ds, ISettlePurchaseReturnToPurchaseEventLine paymentLine)
        {
            var purchase = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            // Gain or loss is added to the local amount here, matching ApplyPaymentForPurchase, so
            // removing a payment reverses exactly what applying it added.
            purchase.AddAllocationAmount(ds, paymentLine.PurchaseEventId, -(paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault()), -paymentLine.AmountForeign.GetValueOrDefault());
        }

        private void ApplyPayments(IDataSession ds, ISettlePurchaseReturnEvent paymentEvent)
        {
            foreach (var paymentLine in paymentEvent.Lines)
            {
                ApplyPayment(ds, paymentLine);
            }
        }

        private void ApplyPayment(IDataSession ds, ISettlePurchaseReturnEventLineBase paymentLine)
        {
            var paymentLineForPurchase = paymentLine as ISettlePurchaseReturnToPurchaseEventLine;
            if (paymentLineForPurchase != null)
            {
                ApplyPaymentForPurchase(ds, paymentLineForPurchase);
                return;
            }

            var paymentLineForOrder = paymentLine as ISettlePurchaseReturnToPurchaseOrderLine;
            if (paymentLineForOrder != null)
            {
                ApplyPaymentForOrder(ds, paymentLineForOrder);
            }
        }

        private void ApplyPaymentForOrder(IDataSession ds, ISettlePurchaseReturnToPurchaseOrderLine orderLine)
        {
            var order = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
            var orderData = (ISAPIPurchaseOrder)order.GetItemById(ds, orderLine.PurchaseOrderId);

            // For a foreign order, the payment that brings foreign paid-to-date exactly to the
            // order's foreign total (amount plus effective tax) takes the whole remaining local
            // balance instead of a converted amount. This makes the order close with no local
            // remainder left behind by rounding. Any other payment is converted at the order's
            // rate and rounded to 2 places. For example, foreign 100.00 at rate 0.75 gives 133.33.
            decimal Amount = orderData.IsForeignPurchase
                ? ((orderData.PaidToDateForeign + (orderLine.AmountForeign ?? 0)) == (orderData.AmountForeign + orderData.EffectiveTaxAmountForeign)
                    ? (orderData.Amount.Value + orderData.EffectiveTaxAmount.Value - orderData.PaidToDate.Value) 
                    : Math.Round(((orderLine.AmountForeign ?? 0) / (orderData.CurrencyExchangeRate ?? 1)), 2, MidpointRounding.AwayFromZero))
                : orderLine.Amount.Value;

            order.AddAllocationAmount(ds, orderLine.PurchaseOrderId, Amount, orderLine.AmountForeign);
        }

        private void ApplyPaymentForPurchase(IDataSession ds, ISettlePurchaseReturnToPurchaseEventLine paymentLine)
        {
            var purchase = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            // The purchase's local amount owing moves by the line amount plus its gain or loss,
            // while its foreign amount owing moves by the foreign amount only.
            purchase.AddAllocationAmount(ds, paymentLine.PurchaseEventId, paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault(), paymentLine.AmountForeign.GetValueOrDefault());
        }

        private void ApplyAllocatedAmount(IDataSession ds, ISettlePurchaseReturnEvent settlePurchaseReturn)
        {
            var purchaseService = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            // The return's own purchase moves by the negated event amount, while the lines apply
            // positive amounts to the purchases they settle. A missing PurchaseEventId falls back
            // to id 0.
            purchaseService.AddAllocationAmount(ds, settlePurchaseReturn.PurchaseEventId.GetValueOrDefault(), -settlePurchaseReturn.Amount.Value, -settlePurchaseReturn.AmountForeign.GetValueOrDefault());

            // The card balance moves by the order lines' local amounts less the sum of every
            // line's gain or loss. Purchase-line amounts are left out of this total. For example,
            // an order line of 50 plus a purchase line with a gain of 2 gives 48.
            var totalAmount = -settlePurchaseReturn.Lines.Sum(gainLossLine => gainLossLine.GainLossAmount.GetValueOrDefault(0)) +
                settlePurchaseReturn.Lines.Where(x => x is ISettlePurchaseReturnToPurchaseOrderLine).Sum(x => x.Amount.Value);

            if (totalAmount != decimal.Zero)
            {
                ApplyAllocatedAmountToCardBalance(ds, settlePurchaseReturn.CardId, totalAmount);
            }

            if (settlePurchaseReturn.IsForeignPayment)
            {
                // The foreign card balance is updated only when the event is a foreign payment,
                // and only when either the local or the foreign total is non-zero.
                var totalAmountForeign = settlePurchaseReturn.Lines.Where(x => x is ISettlePurchaseReturnToPurchaseOrderLine).Sum(x => x.AmountForeign).GetValueOrDefault();
                if (totalAmountForeign != 0 || totalAmount != 0)
                {
                    ApplyAllocatedAmountToCardBalanceForeign(ds, settlePurchaseReturn.CardId, settlePurchaseReturn.ForeignCurrencyId.Value, totalAmount, totalAmountForeign);
                }
            }

            purchaseService.SetDateClosedForDebitPurchase(ds, settlePurchaseReturn.PurchaseEventId.GetValueOrDefault());
        }

        private void ApplyDeleteAllocatedAmount(IDataSession ds, ISettlePurchaseReturnEvent settlePurchaseReturn)
        {
            // Amount can be a negative value or postive value.
            var purchaseService = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            // The amount may be negative or positive. Adding it back with the opposite sign to
            // ApplyAllocatedAmount restores the return's outstanding balance.
            purchaseService.AddAllocationAmount(ds, settlePurchaseReturn.PurchaseEventId.GetValueOrDefault(), settlePurchaseReturn.Amount.Value, settlePurchaseReturn.AmountForeign.GetValueOrDefault());

            // This mirrors ApplyAllocatedAmount with every sign reversed, so deleting an event
            // undoes the same card-balance change that inserting it made.
            var totalAmount = settlePurchaseReturn.Lines.Sum(gainLossLine => gainLossLine.GainLossAmount.GetValueOrDefault(0)) -
                settlePurchaseReturn.Lines.Where(x => x is ISettlePurchaseReturnToPurchaseOrderLine).Sum(x => x.Amount.Value);

            if (totalAmount != decimal.Zero)
            {
                ApplyAllocatedAmountToCardBalance(ds, settlePurchaseReturn.CardId, totalAmount);
            }

            // This checks ForeignCurrencyId.HasValue, whereas the apply path checks
            // IsForeignPayment. The two conditions must select the same events, or deleting an
            // event will not reverse the foreign balance change that applying it made.
            if (settlePurchaseReturn.ForeignCurrencyId.HasValue)
            {
                var totalAmountForeign = decimal.MinusOne * settlePurchaseReturn.Lines.Where(x => x is ISettlePurchaseReturnToPurchaseOrderLine).Sum(x => x.AmountForeign).GetValueOrDefault();
                if (totalAmountForeign != 0 || totalAmount != 0)
                {
                    ApplyAllocatedAmountToCardBalanceForeign(ds, settlePurchaseReturn.CardId, settlePurchaseReturn.ForeignCurrencyId.Value, totalAmount, totalAmountForeign);
                }
            }

            purchaseService.SetDateClosedForDeletedPayment(ds, settlePurchaseReturn.PurchaseEventId.GetValueOrDefault());
        }

        private void ApplyAllocatedAmountToCardBalance(IDataSession ds, int? cardId, decimal amount)
        {
            if (cardId.HasValue)
            {
                CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile).UpdateCardBalance(ds, cardId.Value, amount);
            }
        }

        private void ApplyAllocatedAmountToCardBalanceForeign(IDataSession ds, int? cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            if (cardId.HasValue)
            {
                Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile).UpdateCardBalanceForeign(ds, cardId.Value, currencyId, amount, amountForeign);
            }
        }

        public string GetNextEventId()
        {
            // This only reads the next formatted value and does not reserve it, so two callers can
            // be shown the same number.
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(ds, IdentifierSequenceEventType.SettlePR);
            }
        }

        private void GetNextEventId(IDataSession ds, ISettlePurchaseReturnEvent item)
        {
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // An event number is assigned only when none is set, so a number the user has supplied
            // is kept. Because this runs before validation on both insert and update, the sequence
            // increments at that point.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.SettlePR);
            }
        }
        ///<inheritdoc/>
        protected override void OnBeforeUpdateValidation(IDataSession ds, ISettlePurchaseReturnEvent item)
        {
            GetNextEventId(ds, item);
        }

        protected override void OnBeforeInsertValidation(IDataSession ds, ISettlePurchaseReturnEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Creates a new domain entity with default values
        /// </summary>
        /// <returns>New ISettlePurchaseReturnEvent object with default field values</returns>
        /// <exception cref="System.NotSupportedException">Use GetNewItem(IPurchaseEvent source) overload instead</exception>
        public override ISettlePurchaseReturnEvent GetNewItem()
        {
            // A new return must reference a purchase, so use GetNewItem(IPurchaseEvent) instead.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Creates a new domain entity with default values along with PurchaseEventId set to item being referenced
        /// </summary>
        /// <param name="source">The purchase event from which the new object is generated with the default values.</param>
        /// <returns>
        /// New ISettlePurchaseReturnEvent object with default field values
        /// </returns>
        public ISettlePurchaseReturnEvent GetNewItem(IPurchaseEvent source)
        {
            var item = (ISAPISettlePurchaseReturnEvent)base.GetNewItem();
            item.PurchaseEventId = source.Id;
            return item;
        }
    }
}
