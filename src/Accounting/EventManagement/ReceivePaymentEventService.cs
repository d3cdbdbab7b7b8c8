/*
 * Records customer payments against sales and sale orders, and keeps the affected records in step
 * as events are inserted, updated, deleted or reversed: sale and order allocations, customer card
 * balances and history, closed-voucher data, deposit contact logs and the event numbering
 * sequence. Batch inserts run in a transaction scope. Reversals first undo their closed-voucher
 * data. Non-reversals get remainders distributed and gains or losses processed before the base
 * insert, and card and voucher updates follow in a second unit of work. The base class calls the
 * per-event hooks for insert, update and delete; these apply or remove each line's allocation on
 * the sale or order it pays. Editability and deletability checks add bank-deposit and
 * converted-order rules on top of the base checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for receive-payment events. It builds on the transfer-event base and adds line
    /// allocation, card bookkeeping and event-number handling. It is registered under the
    /// interfaces named in the attributes.
    /// </summary>
    [RegisterProfiledType(typeof(IReceivePaymentEventService), ProductCode.AccountRight, ComplianceRegion.Universal)]
    [EndpointContract(typeof(IIntReceivePaymentEventService))]
    public class ReceivePaymentEventService : BaseTransferEventManagementService<IReceivePaymentEvent, ISAPIReceivePaymentEvent>, ISAPIReceivePaymentEventService, IReceivePaymentEventService
    {
        /// <summary>
        /// All state comes from the company file held by the base class; services and repositories
        /// are created from it on demand rather than cached.
        /// </summary>
        public ReceivePaymentEventService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// The journal is built only from the event's finance lines, with the PaymentReceived
        /// source journal type. The meaning of the trailing false flag is left to the base
        /// overload.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IReceivePaymentEvent accountingEvent)
        {
            return CreateJournalTransaction(accountingEvent, SourceJournalType.PaymentReceived,
                accountingEvent.Lines.OfType<IFinanceLine>(), false);
        }

        /// <summary>
        /// Produces the journal preview for an event. Foreign-currency events that are not
        /// reversals are first run through remainder distribution and gain or loss processing,
        /// using the supplied transactions dictionary.
        /// </summary>
        public IEnumerable<IJournalTransaction> PreviewEventMulticurrency(IReceivePaymentEvent accountingEvent,
            IDictionary<int, IEnumerable<IJournalTransaction>> transactions)
        {
            // Domestic events and reversals are previewed exactly as passed in.
            var eventModel = accountingEvent;
            // Do not perform sales gain or loss computations for reversing events.
            if (eventModel.ForeignCurrencyId.HasValue && !eventModel.IsReversal)
            {
                // The work happens on a clone, so remainder distribution and gain or loss
                // processing do not alter the caller's event. The cast throws InvalidCastException
                // if the event is not an ISAPIReceivePaymentEvent.
                eventModel = ((ISAPIReceivePaymentEvent)eventModel).Clone();
                // Remainders are distributed before gain or loss processing, matching the order
                // used in PerformInsertItems.
                DistributeRemaindersForReceivePaymentEvent(eventModel);
                var allocator = new GainOrLossAllocator(CompanyFile);
                allocator.ProcessSalesGainOrLoss<IReceivePaymentEvent, ReceivePaymentEvent, ISAPIReceivePaymentEvent,
                    IReceivePaymentEventLineBase, ReceivePaymentToSaleEventLine, ISAPIReceivePaymentEventLineBase, ReceivePaymentEventLineBase>
                    (eventModel as ReceivePaymentEvent, transactions);
            }

            // Returns the preview of the processed clone for foreign non-reversals, otherwise of
            // the original event.
            return PreviewJournal(eventModel);
        }

        /// <summary>
        /// Per-event insert hook. It normalises the payment source, runs the base insert, adds each
        /// line's amount to the sale or order it pays (isUpdate false), and then writes the
        /// optional deposit contact log.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, IReceivePaymentEvent eventToInsert)
        {
            // A missing payment source is stored as NotSpecified, so later code never sees null
            // here.
            if (eventToInsert.PaymentSource == null || eventToInsert.PaymentSource == TransactionSourceOption.NotSpecified)
                eventToInsert.PaymentSource = TransactionSourceOption.NotSpecified;

            // The base insert runs first; line allocations and the contact log follow in the same
            // data session.
            base.OnInsertEvent(ds, eventToInsert);

            ApplyPayments(ds, eventToInsert, false);

            AddContactLogForEveryDeposit(ds, eventToInsert);
        }

        /// <summary>
        /// Ignores warnings (true) and discards the validation results, so warnings never stop this
        /// insert.
        /// </summary>
        public override IEnumerable<IReceivePaymentEvent> InsertItems(IEnumerable<IReceivePaymentEvent> items)
        {
            IEnumerable<IValidationResult> validationResults;
            return InsertItems(items, out validationResults, true);
        }

        /// <summary>
        /// Passes ignoreWarnings false: if any result has Warning severity, nothing is returned and
        /// the transaction is not completed.
        /// </summary>
        public override IEnumerable<IReceivePaymentEvent> InsertItems(IEnumerable<IReceivePaymentEvent> items,
            out IEnumerable<IValidationResult> validationResults)
        {
            return InsertItems(items, out validationResults, false);
        }

        /// <summary>
        /// Wraps PerformInsertItems in one transaction scope. Complete is reached only when no
        /// warning blocks the insert; on the warning path the scope is disposed without Complete
        /// and an empty sequence is returned.
        /// </summary>
        protected internal override IEnumerable<IReceivePaymentEvent> InsertItems(IEnumerable<IReceivePaymentEvent> items,
            out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            using (var transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                var insertedItems = PerformInsertItems(items, out validationResults, ignoreWarnings);
                if (!ignoreWarnings && validationResults.Any(x => x.Severity == Severity.Warning))
                    return Enumerable.Empty<IReceivePaymentEvent>();

                transaction.Complete();
                return insertedItems;
            }
        }

        /// <summary>
        /// Lines are ordered so that sale lines come first (key 0) and all other lines after (key
        /// 1). OrderBy is stable, so order within each group is kept. Example: [Order A, Sale B,
        /// Sale C] is passed as [Sale B, Sale C, Order A].
        /// </summary>
        private void DistributeRemaindersForReceivePaymentEvent(IReceivePaymentEvent receivePaymentEvent)
        {
            DistributeRemainderHelper.DistributeRemainders(
                receivePaymentEvent.Lines.OrderBy(a => (a as IReceivePaymentToSaleEventLine) == null ? 1 : 0),
                receivePaymentEvent);
        }

        /// <summary>
        /// Inserts in three phases: closed-voucher removal for reversals, gain or loss processing
        /// for the rest, then base insert followed by card and voucher updates. items is enumerated
        /// several times, and the changes made in the second phase reach the base insert only if
        /// each enumeration yields the same event instances.
        /// </summary>
        private IEnumerable<IReceivePaymentEvent> PerformInsertItems(IEnumerable<IReceivePaymentEvent> items,
            out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Phase one runs in its own writable unit of work and is submitted before any event is
            // inserted.
            using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                foreach (var item in items)
                {
                    if (item.IsReversal)
                    {
                        // A reversal takes back the closed-voucher effect of the payment it
                        // reverses, so its sales are processed with the Delete update type.
                        UpdateAllocationForCustomer(dataSession, item, ClosedVoucherUpdateType.Delete);
                    }
                }
                dataSession.SubmitChanges();
            }
            // One allocator serves every non-reversal item in the batch. Passing null for
            // transactions is different from the preview path, which supplies them.
            var allocator = new GainOrLossAllocator(CompanyFile);
            // Do not perform sales gain or loss computations for reversing events.
            foreach (var item in items.Where(item => !item.IsReversal))
            {
                // Each event has its remainders distributed before the allocator processes it.
                DistributeRemaindersForReceivePaymentEvent(item);
                allocator.ProcessSalesGainOrLoss<IReceivePaymentEvent, ReceivePaymentEvent, ISAPIReceivePaymentEvent,
                    IReceivePaymentEventLineBase, ReceivePaymentToSaleEventLine, ISAPIReceivePaymentEventLineBase, ReceivePaymentEventLineBase>(item as ReceivePaymentEvent, null);
            }

            // The base insert drives the per-event hooks, including OnInsertEvent. A blocking
            // warning returns here, before any card balance, history or voucher change is made.
            var insertedItems = base.InsertItems(items, out validationResults, ignoreWarnings);
            if (!ignoreWarnings && validationResults.Any(x => x.Severity == Severity.Warning))
                return Enumerable.Empty<IReceivePaymentEvent>();

            // Phase three uses only the items the base insert returned.
            using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                foreach (var item in insertedItems)
                {
                    // Card balance and payment history are touched only for events that carry a
                    // card.
                    if (item.CardId != null)
                    {
                        this.UpdateCardBalance(dataSession, item.CardId.Value, item);
                        this.UpdateCardHistory(dataSession, item.CardId.Value, item);
                    }
                    // Non-reversals add their closed-voucher data with the Insert type. Reversals
                    // were already handled with Delete in phase one.
                    if (!item.IsReversal)
                    {
                        // no need to udpate these voucher if it is a reversal
                        this.UpdateAllocationForCustomer(dataSession, item, ClosedVoucherUpdateType.Insert);
                    }
                }

                dataSession.SubmitChanges();
            }

            return insertedItems;
        }

        /// <summary>
        /// The cast throws for events that are not ISAPIReceivePaymentEvent. The base update and
        /// closed-voucher refresh run only when AccountId or DateOccurred is dirty. The contact log
        /// step runs on every update, so each update can add another log entry.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IReceivePaymentEvent editedEvent)
        {
            var evt = (ISAPIReceivePaymentEvent)editedEvent;
            if (evt.IsPropertyDirty(PaymentEventAccountIdFieldName) || evt.IsPropertyDirty(PaymentEventDateOccurredFieldName))
            {
                base.OnUpdateEvent(ds, evt);
                UpdateAllocationForCustomer(ds, editedEvent, ClosedVoucherUpdateType.Update);
            }

            AddContactLogForEveryDeposit(ds, editedEvent);
        }

        /// <summary>
        /// Order of deletion: closed-voucher data is removed, the card balance is reversed (the
        /// card history is not touched), reversal references are cleared, line allocations are
        /// taken off sales and orders, the deleted number goes to the sequence service, and the
        /// base delete runs last.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, IReceivePaymentEvent eventToDelete)
        {
            UpdateAllocationForCustomer(ds, eventToDelete, ClosedVoucherUpdateType.Delete);

            if (eventToDelete.CardId != null)
            {
                this.UpdateCardBalance(ds, eventToDelete.CardId.Value, eventToDelete, true);
            }

            RemoveReversalReferenceToEvent(ds, eventToDelete);

            RemovePayments(ds, eventToDelete);

            ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile)
                .SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.ReceivePaymentEvent, eventToDelete.EventId);

            base.OnDeleteEvent(ds, eventToDelete);
        }

        /// <summary>
        /// Adds an Error result when the repository reports a sub-transaction linked to this
        /// payment. The base result must be a list that accepts Add, or the cast or the Add throws.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IReceivePaymentEvent itemToDelete)
        {
            var results = (IList<IValidationResult>)base.PerformDeleteValidation(ds, itemToDelete);

            if (AnyEventsLinkedToPaymentEvent(ds, itemToDelete))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.PaymentLinkedToEvent,
                    Severity = Severity.Error
                });
            }

            return results;
        }

        /// <summary>
        /// A null base result becomes an empty list. Any other result must implement IList or the
        /// cast throws.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IReceivePaymentEvent entity)
        {
            var validationResults = base.PerformInsertValidation(ds, entity);

            if (validationResults == null)
                return new List<IValidationResult>();

            return (IList<IValidationResult>)validationResults;

        }

        /// <summary>
        /// Repository check keyed on the event's Id, not its EventId number.
        /// </summary>
        private bool AnyEventsLinkedToPaymentEvent(IDataSession ds, IReceivePaymentEvent itemToDelete)
        {
            return ReceivePaymentEventRepository.HasSubTransactionLinkedToPaymentEvent(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Clears, in the repository, references other events hold to this event's Id as their
        /// reversal source.
        /// </summary>
        private void RemoveReversalReferenceToEvent(IDataSession ds, IBusinessObject eventToDelete)
        {
            ReceivePaymentEventRepository.RemoveReversalReferenceToEvent(ds, eventToDelete.Id);
        }

        /// <summary>
        /// Adds a contact log for every deposit if preference has been enabled
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="receiptEvent"></param>
        private void AddContactLogForEveryDeposit(IDataSession ds, IReceivePaymentEvent receiptEvent)
        {
            // No card means no contact to log against. Preferences are read on every call.
            if (receiptEvent.CardId == null)
                return;

            var prefs = (IIntCompanyPreferences)((ICompanyFile)CompanyFile).Application.CreateService<ICompanyPreferencesService>((ICompanyFile)CompanyFile).GetPreferences();
            if (!prefs.AutoLogForDeposits)
                return;

            var service = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIContactLogService>((ICompanyFile)CompanyFile);
            // The new log belongs to the event's card and is dated with the payment date.
            var log = service.GetNewItem(ds, receiptEvent.CardId.Value);
            log.ContactDate = receiptEvent.DateOccurred;

            // Amount.Value throws if Amount is null. "C" formats with the current culture's
            // currency, e.g. 125.5 gives "$125.50" under en-US, so Notes becomes "Received
            // $125.50; ID No. 00000123".
            var amt = receiptEvent.Amount.Value.ToString("C");

            log.Notes = string.Format("Received {0}; ID No. {1}", amt, receiptEvent.EventId);
            service.InsertItem(ds, log, true);
        }

        /// <summary>
        /// Adjusts the customer's card balance by the local amount of the sale lines only; order
        /// lines are ignored. Each line counts Amount minus GainLossAmount (null counts as 0).
        /// Example: lines of 100 with gain/loss 5 and 50 with none give 145, sent as -145 on insert
        /// and +145 on delete.
        /// </summary>
        private void UpdateCardBalance(IDataSession ds, int cardId, IReceivePaymentEvent paymentEvent, bool isDelete = false)
        {
            var balanceTerm = 0M;
            var foreignBalanceTerm = 0M;
            var balanceService = Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)CompanyFile);

            foreach (var objLine in paymentEvent.Lines)
            {
                if (objLine is IReceivePaymentToSaleEventLine)
                {
                    // The foreign term sums AmountForeign only, with no gain or loss adjustment.
                    balanceTerm += objLine.Amount.Value - (objLine.GainLossAmount ?? 0);
                    foreignBalanceTerm += objLine.AmountForeign ?? 0;
                }
            }

            // if it is during deleting, balance term need to be reversed
            balanceTerm = isDelete ? balanceTerm : -balanceTerm;
            // balanceTerm already carries its sign here, and the foreign update below reuses it.
            balanceService.UpdateCardBalance(ds, cardId, balanceTerm);

            // "ForeignCurrencyId" represents the foreign terms if set
            if (paymentEvent.ForeignCurrencyId.HasValue)
            {
                foreignBalanceTerm = isDelete ? foreignBalanceTerm : -foreignBalanceTerm;
                // Foreign-currency events also update the balance for that currency, receiving
                // both the signed local term and the signed foreign term.
                balanceService.UpdateCardBalanceForeign(ds, cardId, paymentEvent.ForeignCurrencyId.Value, balanceTerm, foreignBalanceTerm);
            }
        }

        /// <summary>
        /// Records the payment in the card's history. It is called only from PerformInsertItems.
        /// </summary>
        protected void UpdateCardHistory(IDataSession ds, int cardId, IReceivePaymentEvent receivePaymentEvent)
        {
            var cardBalanceAndHistoryService = Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)CompanyFile);
            cardBalanceAndHistoryService.UpdateCardPaymentHistory(ds, cardId, receivePaymentEvent);
        }

        /// <summary>
        /// For every sale line, updates the customer's average days to pay using the event date.
        /// Insert and Update then set the sale's closed date for this payment; any other type, in
        /// practice Delete, calls SetDateClosedForDeletedPayment. Order lines are skipped.
        /// </summary>
        protected void UpdateAllocationForCustomer(IDataSession session, IReceivePaymentEvent allocation, ClosedVoucherUpdateType updateType)
        {
            foreach (var objLine in allocation.Lines)
            {
                if (objLine is IReceivePaymentToSaleEventLine)
                {
                    var saleEventLine = (IReceivePaymentToSaleEventLine)objLine;
                    // The sale event service is created anew for each sale line.
                    var saleEventService = (ISAPISaleEventService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleEventService>((ICompanyFile)CompanyFile);
                    saleEventService.UpdateCustomerAverageDaysToPay(session, saleEventLine.SaleEventId, updateType, allocation.DateOccurred);
                    if (updateType == ClosedVoucherUpdateType.Insert || updateType == ClosedVoucherUpdateType.Update)
                    {
                        saleEventService.SetDateClosedForNewPayment(session, saleEventLine.SaleEventId, allocation);
                    }
                    else
                    {
                        saleEventService.SetDateClosedForDeletedPayment(session, saleEventLine.SaleEventId);
                    }
                }
            }
        }

        /// <summary>
        /// Takes every line's allocation back off its sale or order. This is the counterpart of
        /// ApplyPayments during delete.
        /// </summary>
        private void RemovePayments(IDataSession ds, IReceivePaymentEvent eventToDelete)
        {
            foreach (var eventLine in eventToDelete.Lines)
            {
                DeletePayment(ds, eventLine);
            }
        }

        /// <summary>
        /// Sale lines and order lines are the only kinds handled; any other line type is left
        /// untouched.
        /// </summary>
        private void DeletePayment(IDataSession ds, IReceivePaymentEventLineBase paymentLine)
        {
            var salesLine = paymentLine as IReceivePaymentToSaleEventLine;
            if (salesLine != null)
            {
                RemovePaymentForSale(ds, salesLine);
                return;
            }

            var orderLine = paymentLine as IReceivePaymentToSaleOrderLine;
            if (orderLine != null)
            {
                RemovePaymentForOrder(ds, orderLine);
            }
        }

        private void RemovePaymentForOrder(IDataSession ds, IReceivePaymentToSaleOrderLine orderLine)
        {
            var service = (ISAPISaleOrderService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleOrderService>((ICompanyFile)CompanyFile);
            var saleOrder = (ISAPISaleOrder)service.GetItemById(ds, orderLine.SaleOrderId);
            // The reversal mirrors ApplyPaymentForOrder's conversion: foreign sales convert
            // AmountForeign at the order's exchange rate, rounded to 2 places away from zero, and
            // a missing rate counts as 1. When the order's foreign balance stands cleared, as after
            // the payment that took the outstanding local balance, the local paid to date instead
            // goes back to the foreign amount left paid, converted the same way, so no rounding
            // residue stays.
            service.AddAllocationAmount(ds, orderLine.SaleOrderId,
                 -(!saleOrder.IsForeignSale
                    ? orderLine.Amount.Value
                    : saleOrder.PaidToDateForeign == saleOrder.AmountForeign + saleOrder.EffectiveTaxAmountForeign
                        ? saleOrder.PaidToDate.Value - decimal.Round((saleOrder.PaidToDateForeign.GetValueOrDefault(decimal.Zero) - orderLine.AmountForeign.GetValueOrDefault(decimal.Zero)) / saleOrder.CurrencyExchangeRate.GetValueOrDefault(decimal.One), 2,
                            MidpointRounding.AwayFromZero)
                        : decimal.Round(orderLine.AmountForeign.GetValueOrDefault(decimal.Zero) / saleOrder.CurrencyExchangeRate.GetValueOrDefault(decimal.One), 2,
                            MidpointRounding.AwayFromZero)), -orderLine.AmountForeign);
        }

        /// <summary>
        /// Removes exactly what ApplyPaymentForSale added on insert: Amount minus GainLossAmount
        /// (null as 0) locally and AmountForeign in foreign terms. Example: Amount 100, gain/loss 3
        /// gives -97.
        /// </summary>
        private void RemovePaymentForSale(IDataSession ds, IReceivePaymentToSaleEventLine paymentLine)
        {
            var service = (ISAPISaleEventService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleEventService>((ICompanyFile)CompanyFile);
            service.AddAllocationAmount(ds, paymentLine.SaleEventId,
                -(paymentLine.Amount.Value - paymentLine.GainLossAmount.GetValueOrDefault()), -paymentLine.AmountForeign);
        }

        /// <summary>
        /// Applies the payments
        /// </summary>
        /// <param name="ds"> Data session to use </param>
        /// <param name="paymentEvent"> The Payment Event</param>
        /// <param name="isUpdate"> Indicates whether it is Update of Payment. </param>
        protected virtual void ApplyPayments(IDataSession ds, IReceivePaymentEvent paymentEvent, bool isUpdate)
        {
            // In this class ApplyPayments is called only from OnInsertEvent, with isUpdate false;
            // the update branches below serve overriding or external callers.
            foreach (var eventLine in paymentEvent.Lines)
            {
                ApplyPayment(ds, eventLine, isUpdate);
            }
        }

        /// <summary>
        /// Same dispatch as DeletePayment. The casts to the ISAPI line types throw if a line does
        /// not implement them.
        /// </summary>
        private void ApplyPayment(IDataSession ds, IReceivePaymentEventLineBase paymentLine, bool isUpdate)
        {
            var salesLine = paymentLine as IReceivePaymentToSaleEventLine;
            if (salesLine != null)
            {
                ApplyPaymentForSale(ds, (ISAPIReceivePaymentToSaleEventLine)salesLine, isUpdate);

                return;
            }

            var orderLine = paymentLine as IReceivePaymentToSaleOrderLine;
            if (orderLine != null)
            {
                ApplyPaymentForOrder(ds, (ISAPIReceivePaymentToSaleOrderLine)orderLine, isUpdate);
            }
        }

        /// <summary>
        /// With isUpdate, two calls replace the old allocation. The first takes back the local
        /// amount the line had when loaded, with zero foreign change; the second adds the current
        /// local Amount and AmountForeign as they stand, with no exchange-rate conversion.
        /// </summary>
        private void ApplyPaymentForOrder(IDataSession ds, ISAPIReceivePaymentToSaleOrderLine orderLine, bool isUpdate)
        {
            var service = (ISAPISaleOrderService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleOrderService>((ICompanyFile)CompanyFile);
            if (isUpdate)
            {
                service.AddAllocationAmount(ds, orderLine.SaleOrderId, -orderLine.FirstLoadedLineAmount, decimal.Zero);
                service.AddAllocationAmount(ds, orderLine.SaleOrderId, orderLine.Amount.Value, orderLine.AmountForeign);
                return;
            }

            // The order is read before the allocation is added, so PaidToDateForeign excludes this
            // payment.
            var sale = (ISAPISaleOrder)service.GetItemById(ds, orderLine.SaleOrderId);
            // Domestic orders take Amount as is. For foreign orders, if this payment brings
            // foreign paid-to-date up to the foreign total including tax, the local amount is
            // whatever local balance remains, so no rounding residue is left. Example: total
            // 73.34, paid 46.67 gives 26.67. Otherwise AmountForeign is divided by the rate
            // (missing as 1) and rounded to 2 places away from zero, e.g. 30 / 1.5 = 20.00.
            var amountToPay = sale.IsForeignSale
                    ? sale.PaidToDateForeign + orderLine.AmountForeign.GetValueOrDefault(decimal.Zero) == sale.AmountForeign + sale.EffectiveTaxAmountForeign
                        ? sale.Amount.Value + sale.EffectiveTaxAmount.Value - sale.PaidToDate.Value
                        : decimal.Round(orderLine.AmountForeign.GetValueOrDefault(decimal.Zero) / sale.CurrencyExchangeRate.GetValueOrDefault(decimal.One), 2,
                            MidpointRounding.AwayFromZero)
                    : orderLine.Amount.Value;
            service.AddAllocationAmount(ds, orderLine.SaleOrderId, amountToPay, orderLine.AmountForeign);
        }

        /// <summary>
        /// Sales count only Amount minus GainLossAmount (null as 0) against the sale's local
        /// balance. The foreign amount is passed through unconverted. In update mode the old loaded
        /// amount is removed first with zero foreign change.
        /// </summary>
        private void ApplyPaymentForSale(IDataSession ds, ISAPIReceivePaymentToSaleEventLine paymentLine, bool isUpdate)
        {
            var service = (ISAPISaleEventService)((ICompanyFile)CompanyFile).Application.CreateService<ISaleEventService>((ICompanyFile)CompanyFile);
            if (isUpdate)
            {
                service.AddAllocationAmount(ds, paymentLine.SaleEventId, -paymentLine.FirstLoadedLineAmount, decimal.Zero);
                service.AddAllocationAmount(ds, paymentLine.SaleEventId, paymentLine.Amount.Value - paymentLine.GainLossAmount.GetValueOrDefault(), paymentLine.AmountForeign);
                return;
            }

            var amountToPay = paymentLine.Amount.Value - paymentLine.GainLossAmount.GetValueOrDefault();
            service.AddAllocationAmount(ds, paymentLine.SaleEventId, amountToPay, paymentLine.AmountForeign);
        }

        /// <summary>
        /// Runs after deletes are submitted and notifies the notification service of the deleted
        /// payments under the "PaymentsDeleted" event name.
        /// </summary>
        protected override void OnAfterItemsDeleteSubmitted(IEnumerable<IReceivePaymentEvent> items)
        {
            ((ICompanyFile)CompanyFile).Application.CreateService<IPopeyeNotificationService>((ICompanyFile)CompanyFile)
                .DispatchInvoicesEvent(items, "PaymentsDeleted");
        }

        /// <summary>
        /// Runs after inserts and sends the inserted payments under the "PaymentsReceived" event
        /// name.
        /// </summary>
        protected override void OnAfterItemsInserted(IEnumerable<IReceivePaymentEvent> items)
        {
            ((ICompanyFile)CompanyFile).Application.CreateService<IPopeyeNotificationService>((ICompanyFile)CompanyFile)
                .DispatchInvoicesEvent(items, "PaymentsReceived");
        }

        //Get the duplicate of original event with IsReversal set to true
        public override IReceivePaymentEvent GetReversal(IReceivePaymentEvent originalEvent)
        {

            // Reverse is called on the duplicate that the repository returns, and the duplicate is
            // linked to the original through ReversalBusinessEventId. The blank EventId means
            // OnBeforeInsertValidation issues a new number when the reversal is inserted.
            var clonedReceivePayment = ReceivePaymentEventRepository.GetDuplicateItem(originalEvent);
            clonedReceivePayment.Reverse();
            clonedReceivePayment.ReversalBusinessEventId = originalEvent.Id;
            clonedReceivePayment.EventId = string.Empty; //The newly converted event will get its new event number field blank.
            clonedReceivePayment.IsDeposited = false;     //The newly converted event will get its Is Deposited field as false

            return clonedReceivePayment;
        }

        /// <summary>
        /// Resolved from the repository factory on every access, unlike GetRepository, which casts
        /// the base Repository.
        /// </summary>
        private IReceivePaymentEventRepository ReceivePaymentEventRepository
        {
            get { return (IReceivePaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReceivePaymentEvent>(); }
        }

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            // True when at least one payment event references the category.
            return ReceivePaymentEventRepository.GetReceivePaymentEventByCategoryIdCount(ds, categoryId) > 0;
        }

        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            // Clears CategoryId on each referencing event in ds. This method does not submit the
            // session.
            foreach (var eventToDelete in ReceivePaymentEventRepository.GetReceivePaymentEventByCategoryId(ds, categoryId))
            {
                eventToDelete.CategoryId = null;
            }
        }

        //To get new Payment Details
        public IPaymentDetails GetNewPaymentDetails()
        {
            // Builds an empty value object with no data access.
            return new PaymentDetailsVO();
        }

        public IReceivePaymentToSaleEventLine GetNewSaleEventLine()
        {
            // Returns a new, unsaved sale line from the repository; the caller adds it to an
            // event.
            return GetRepository().GetNewSaleEventLine();
        }

        private IReceivePaymentEventRepository GetRepository()
        {
            // Throws InvalidCastException if the base Repository is not an
            // IReceivePaymentEventRepository.
            return (IReceivePaymentEventRepository)Repository;
        }

        public IReceivePaymentToSaleOrderLine GetNewSaleOrderLine()
        {
            return GetRepository().GetNewSaleOrderLine();
        }

        public IEnumerable<IReceivePaymentEvent> GetPaymentsBySaleEventId(int saleEventId)
        {
            using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                // Read-only unit of work. ToList runs the query before the session is disposed.
                return GetRepository().GetPaymentsForSale(dataSession, saleEventId).ToList();
            }
        }

        /// <summary>
        /// Returns associated repository for manipulating cash receipt events.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            // Cash receipt repository, used here only for the bank-deposit checks.
            get { return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        /// <summary>
        /// Returns associated repository for manipulating cash payment events.
        /// </summary>
        private ICashPaymentEventRepository CashPaymentEventRepository
        {
            get { return (ICashPaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEvent>(); }
        }

        /// <summary>
        /// Gets  <see cref="ISaleOrderRepository"/> implement object.
        /// </summary>
        private ISaleOrderRepository SaleOrderRepository =>
            (ISaleOrderRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>();

        /// <summary>
        /// Returns whether the business event is financially editable or not.
        /// </summary>
        public override bool IsFinanciallyEditable(IReceivePaymentEvent evt)
        {
            // Verify if there are linked "orders converted to sales" (as 'Orders converted to sales' lines in source receipts).
            if (!evt.IsNew)
            {
                // Saved events with any order line whose sale order has been converted to an
                // invoice are not editable, whatever the base says. New events and events without
                // order lines go straight to the base check, and a read-only unit of work is
                // opened only when there are order ids.
                var orderIds = evt.Lines.OfType<IReceivePaymentToSaleOrderLine>().Select(x => x.SaleOrderId).ToList();
                if (orderIds.Count() > 0)
                {
                    using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
                    {
                        if (SaleOrderRepository.IsConvertedToInvoice(dataSession, orderIds))
                        {
                            return false;
                        }
                    }
                }
            }
            return base.IsFinanciallyEditable(evt);
        }

        /// <summary>
        /// Returns whether or not the <see cref="ISAPIReceivePaymentEvent"/> is considered to be financially editable.
        /// Not used within the Huxley solution directly as of AM2.0.0 (11/2012), but is used via plugins within the ISAPIReceivePaymentEventService
        /// and exposed via web service interfaces.
        /// </summary>
        /// <param name="ds">Data session to use</param>
        /// <param name="evt">Receive payment event</param>
        /// <param name="isIncludedInBankDeposit">Indicates whether the associated cash receipt has been included into a bank deposit. Pass null if the caller does not have this information.</param>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IReceivePaymentEvent evt, bool? isIncludedInBankDeposit)
        {
            // The base check must pass first. A supplied isIncludedInBankDeposit value replaces
            // the repository lookup; the lookup runs only when the value is null. Unlike
            // IsFinanciallyEditable, the converted-order rule applies here to new events as well.
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                    return false;
            }
            else
            {

                if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, evt as ISAPIReceivePaymentEvent))
                    return false;
            }

            var orderIds = evt.Lines.OfType<IReceivePaymentToSaleOrderLine>().Select(x => x.SaleOrderId).ToList();
            return orderIds.Count() <= 0 || !SaleOrderRepository.IsConvertedToInvoice(ds, orderIds);
        }

        /// <summary>
        /// Returns whether or not the <see cref="ISAPIReceivePaymentEvent"/> is considered to be financially deletable.
        /// Not used within the Huxley solution directly as of AM2.0.0 (11/2012), but is used via plugins within the ISAPIReceivePaymentEventService
        /// and exposed via web service interfaces.
        /// </summary>
        /// <param name="ds">Data session to use</param>
        /// <param name="evt">Receive payment event</param>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IReceivePaymentEvent evt)
        {
            // The bank-deposit lookup runs only for saved events, and then the converted-order
            // rule decides. An event with no order lines passes that rule.
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            if (!evt.IsNew && CashReceiptEventRepository.IsIncludedInBankDeposit(ds, evt as ISAPIReceivePaymentEvent))
                return false;

            var orderIds = evt.Lines.OfType<IReceivePaymentToSaleOrderLine>().Select(x => x.SaleOrderId).ToList();
            return orderIds.Count() <= 0 || !SaleOrderRepository.IsConvertedToInvoice(ds, orderIds);
        }

        /// <summary>
        /// This is called from grid before when Payment Event is opened in edit screen
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public bool IsLinkedToConvertedDeposit(IReceivePaymentEvent evt)
        {
            // New events always give false. Saved transfers give true without the order check, and
            // other saved events give true only when an order they pay has been converted to an
            // invoice.
            if (!evt.IsNew)
            {
                // Invoice types are always editable, even if the deposit they were receipted in has been converted.
                if (((ISAPIReceivePaymentEvent)evt).IsTransfer)
                    return true;

                using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
                {
                    // If it is not a transfer, but has a payment line for an order (only partial) that HAS been converted.
                    var orderIds = evt.Lines.OfType<IReceivePaymentToSaleOrderLine>().Select(x => x.SaleOrderId).ToList();
                    if (orderIds.Count() > 0 && SaleOrderRepository.IsConvertedToInvoice(dataSession, orderIds))
                        return true;
                }
            }
            return false;
        }

        public string GetNextEventId()
        {
            // Uses GetNextFormattedValue on a read-only summary session, whereas the insert and
            // update hooks call IncrementAndReturnFormattedValue.
            using (var unitOfWork = CompanyFile.GetSummaryDataSession(true))
                return ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile)
                    .GetNextFormattedValue(unitOfWork, IdentifierSequenceEventType.ReceivePaymentEvent);
        }

        /// <summary>
        /// <see cref="IReceivePaymentEvent"/> update validation will call this method. 
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IReceivePaymentEvent item)
        {
            // If the user cleared the number, both paths run: the first-loaded number goes to the
            // rewind call, then a new number is issued. Example: loaded "00000050", changed to
            // "00000060": only "00000050" is passed to SetSequenceValueIfEqualsLastNumber, and
            // "00000060" is kept.
            var sequenceService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);

            // Backup the eventId.
            var receivePayment = item as ISAPIReceivePaymentEvent;
            if (receivePayment != null)
                if (receivePayment.FirstLoadedEventId != item.EventId)
                    // If the user has changed the Event ID then we must undo the incrementing
                    // of the receive payment events number that took place when the object was
                    // loaded from the database. 
                    sequenceService.SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.ReceivePaymentEvent, receivePayment.FirstLoadedEventId);

            // Generate next event id
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReceivePaymentEvent);
        }

        /// <summary>
        /// <see cref="IReceivePaymentEvent"/> insert validation will call this method. 
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IReceivePaymentEvent item)
        {
            // Reversals from GetReversal arrive with an empty EventId and take the increment
            // branch. A number the user typed is passed to SetSequenceValue instead.
            var sequenceService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);

            // Generate next event id
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = sequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReceivePaymentEvent);
            else
                // Syncronize the number in the table with the one entered by user.
                // Increment by one if already equal
                sequenceService.SetSequenceValue(ds, IdentifierSequenceEventType.ReceivePaymentEvent, item.EventId);
        }

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // Writes through the caller's session; submitting is left to the caller.
            GetRepository().UpdateDocumentAction(ds, eventIds, documentActionPerformed);
        }

        /// <summary>
        /// Get all cash payments by PaymentId.
        /// </summary>
        public IEnumerable<ICashPaymentEvent> GetCashPaymentEventsByPaymentIds(IEnumerable<int> paymentIds)
        {
            using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                // Materialised with ToList while the read-only session is still open.
                return CashPaymentEventRepository.GetCashPaymentsByPaymentIds(dataSession, paymentIds).ToList();
            }
        }

        /// <summary>
        /// Update the given events DocumentAction to the given value.
        /// </summary>
        /// <param name="ids">Event ID collection to be updated.</param>
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            // SubmitChanges runs before Complete. An exception in between leaves the scope
            // disposed without Complete.
            using (var transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                // Create new data session outside the transaction so that it has the same Id#.
                using (var unitOfWork = CompanyFile.GetSummaryDataSession(false))
                {
                    UpdateDocumentAction(unitOfWork, ids, documentActionPerformed);
                    unitOfWork.SubmitChanges();
                }
                transaction.Complete();
            }
        }

        /// <summary>
        /// Pairs eventIds and receiptNumbers by position and checks their counts before opening a
        /// session. The sequence is set from the last position in list order whose update
        /// succeeded, not the largest number. Example: ids [7, 8, 9] with numbers ["R1", "R2",
        /// "R3"], where 9 fails: the sequence is set to "R2".
        /// </summary>
        public void UpdateReceiptAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> receiptNumbers)
        {
            if (receiptNumbers.Count() != eventIds.Count())
                throw new ArgumentException("receiptNumbers count must match eventIds count.");

            // Create new data session outside the transaction so that it has the same Id#.
            using (var unitOfWork = CompanyFile.GetSummaryDataSession(false))
            {
                int? largestSuccessfulPosition = null;

                // Count and ElementAt re-enumerate both sequences on each pass, so they must yield
                // the same order every time.
                for (int i = 0; i < eventIds.Count(); i++)
                {
                    if (GetRepository().UpdateReceiptAlreadyPrinted(unitOfWork, eventIds.ElementAt(i), receiptNumbers.ElementAt(i)))
                    {
                        largestSuccessfulPosition = i;
                    }
                }

                // If no update succeeded, the sequence is left unchanged, but the session is still
                // submitted.
                if (largestSuccessfulPosition != null)
                {
                    ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile).SetSequenceValue(
                        unitOfWork, IdentifierSequenceEventType.ReceivePaymentEvent, receiptNumbers.ElementAt(largestSuccessfulPosition.Value));
                }

                unitOfWork.SubmitChanges();
            }
        }

        public bool HasEventsReferencePaymentMethodId(IDataSession ds, int paymentMethodId)
        {
            var query = new ReceivePaymentEventQuery();
            query.Add(new ReceivePaymentPaymentMethodIdCriterion(paymentMethodId));
            // True when at least one payment event uses the payment method, counted through the
            // repository query.
            return Repository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// Property names are taken from the expressions rather than literals and used by
        /// OnUpdateEvent's dirty checks.
        /// </summary>
        private static readonly string PaymentEventAccountIdFieldName = ObjectDescriber.GetName<IReceivePaymentEvent, int?>((b) => b.AccountId);

        private static readonly string PaymentEventDateOccurredFieldName = ObjectDescriber.GetName<IReceivePaymentEvent, DateTime>((b) => b.DateOccurred);
    }
}
