/*
 * Records settlements that apply a sale return against sale invoices and sale orders, and keeps
 * allocations, customer card balances and closing dates in step when those settlements are
 * inserted or deleted. An insert runs inside a transaction scope. Reversals first remove their
 * customer allocation data in their own unit of work, non-reversals get remainders distributed and
 * exchange gain or loss processed, the base class inserts them, and then non-reversals add their
 * customer allocation data. While each event is inserted, OnInsertEvent adjusts allocations for
 * foreign gain or loss, applies each line to its invoice or order, and allocates the event total
 * against its SaleEventId. OnDeleteEvent undoes these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for settle-sale-return events. It is exposed under both the internal and the
    /// profiled service contracts, and it adds line factories, a multicurrency preview, and
    /// allocation bookkeeping around the base insert and delete hooks.
    /// </summary>
    [EndpointContract(typeof(IIntSettleSaleReturnEventService))]
    [RegisterProfiledType(typeof(ISettleSaleReturnEventService))]
    public class SettleSaleReturnEventService : BaseTransferEventManagementService<ISettleSaleReturnEvent, ISAPISettleSaleReturnEvent>,
                                                ISAPISettleSaleReturnEventService, IIntSettleSaleReturnEventService
    {
        public SettleSaleReturnEventService(ICompanyFile cf) : base(cf)
        {
        }


        /// <summary>
        /// Repository typed for these events, taken from the company file's factory on every
        /// access. The cast assumes the factory returns an ISettleSaleReturnEventRepository for
        /// ISAPISettleSaleReturnEvent; any other result throws InvalidCastException.
        /// </summary>
        private ISettleSaleReturnEventRepository SettleSaleReturnEventRepository
        {
            get { return
#pragma warning disable CS0618 // Type or member is obsolete
                (ISettleSaleReturnEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISettleSaleReturnEvent>();
#pragma warning restore CS0618 // Type or member is obsolete
        }
            }
            

        /// <summary>
        /// Checks authorisation before the repository creates a blank line that targets a sale
        /// event (invoice).
        /// </summary>
        public ISettleSaleReturnToSaleEventLine GetNewSaleEventLine()
        {
            Authorize();
            return SettleSaleReturnEventRepository.GetNewSaleEventLine();
        }

        /// <summary>
        /// Checks authorisation before the repository creates a blank line that targets a sale
        /// order.
        /// </summary>
        public ISettleSaleReturnToSaleOrderLine GetNewSaleOrderLine()
        {
            Authorize();
            return SettleSaleReturnEventRepository.GetNewSaleOrderLine();
        }


        /// <summary>
        /// Builds the journal under the sale journal type and passes only the event lines that
        /// implement IFinanceLine, so lines of any other kind add no journal entries.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(ISettleSaleReturnEvent accountingEvent)
        {
            return CreateJournalTransaction(accountingEvent, SourceJournalType.SaleJournal,
                                            accountingEvent.Lines.OfType<IFinanceLine>());
        }

        /// <summary>
        /// Builds a reversal by duplicating the original through the repository, reversing the
        /// copy, and linking it back through ReversedSettleSaleReturnEventId. That link is what
        /// RemoveReversalReferenceToEvent clears when the original is deleted. The original must be
        /// an ISAPISettleSaleReturnEvent and an IEntity, or a cast throws.
        /// </summary>
        public override ISettleSaleReturnEvent GetReversal(ISettleSaleReturnEvent originalEvent)
        {
            var clone = (ISAPISettleSaleReturnEvent)SettleSaleReturnEventRepository.GetDuplicateItem((ISAPISettleSaleReturnEvent)originalEvent);

            clone.Reverse();

            clone.ReversedSettleSaleReturnEventId = ((IEntity) originalEvent).Id;

            return clone;
        }

        /// <summary>
        /// Previews journal transactions. For a foreign-currency event that is not a reversal, it
        /// works on a clone, so remainder distribution and gain or loss processing do not change
        /// the caller's event. The given transactions are passed to the sales gain or loss step.
        /// Local-currency events and reversals are previewed as they are.
        /// </summary>
        public IEnumerable<IJournalTransaction> PreviewEventMulticurrency(ISettleSaleReturnEvent accountingEvent,
                                                                          IDictionary<int, IEnumerable<IJournalTransaction>>
                                                                              transactions)
        {
            var settleSaleReturnEvent = accountingEvent;

            if (settleSaleReturnEvent.ForeignCurrencyId != null && !settleSaleReturnEvent.IsReversal)
            {
                settleSaleReturnEvent = ((ISAPISettleSaleReturnEvent)settleSaleReturnEvent).Clone();

                DistributeRemaindersForSettleSaleReturnEvent(settleSaleReturnEvent);

                var gainOrLossAllocator = new GainOrLossAllocator(CompanyFile);

                ProcessGainOrLossForSettleSaleReturnEvent(gainOrLossAllocator, settleSaleReturnEvent, transactions);
            }

            return PreviewJournal(settleSaleReturnEvent);
        }

        /// <summary>
        /// Insert hook: after the base work it applies foreign gain or loss to allocations, then
        /// the per-line credits, then the event-level allocation against SaleEventId, all in the
        /// same data session.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, ISettleSaleReturnEvent eventToInsert)
        {
            base.OnInsertEvent(ds, eventToInsert);

            ApplyRoundingPaymentAndAllocatedAmount(ds, eventToInsert);

            ApplyCredits(ds, eventToInsert);

            ApplyAllocatedAmount(ds, eventToInsert.DateOccurred, eventToInsert);
        }

        /// <summary>
        /// Only for non-reversal foreign payments. It loads the sale event given by
        /// TransactionEventId (id 0 when unset) and asks the allocator for the gain or loss. A
        /// non-zero result G is added to the allocation of the first concrete
        /// SettleSaleReturnToSaleEventLine's sale event and subtracted from the event's own
        /// SaleEventId. For example, G = 1.25 gives +1.25 on the line's sale and -1.25 on the
        /// event's sale. The event must be the concrete SettleSaleReturnEvent type.
        /// </summary>
        private void ApplyRoundingPaymentAndAllocatedAmount(IDataSession ds, ISettleSaleReturnEvent eventToRound)
        {
            if (!eventToRound.IsReversal && eventToRound.IsForeignPayment)
            {
                var saleEventService = (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);

                var gainSaleEvent = saleEventService.GetItemById(ds, eventToRound.TransactionEventId.GetValueOrDefault());

                var gainLossAllocator = new GainOrLossAllocator(CompanyFile);

                var gainOrLoss = gainLossAllocator.GetNegativeEventVoucherGainLoss(
                    (SettleSaleReturnEvent) eventToRound, gainSaleEvent);

                // A zero gain or loss changes nothing. A missing line is skipped, but a null event
                // SaleEventId throws even when there is no line.
                if (gainOrLoss != 0)
                {
                    var line =
                        eventToRound.Lines.OfType<SettleSaleReturnToSaleEventLine>().FirstOrDefault();
                    
                    if (line != null)
                    {                        
                        if (line.SaleEventId == null)
                            throw new HuxleyApplicationException("Apply to Sale, Credit note cannot be null");

                        saleEventService.AddAllocationAmount(ds, line.SaleEventId.Value, gainOrLoss, null);
                    }


                    if (eventToRound.SaleEventId == null)
                        throw new HuxleyApplicationException("Apply to Sale, SaleEventId cannot be null");

                    saleEventService.AddAllocationAmount(ds, eventToRound.SaleEventId.Value, -gainOrLoss, null);

                }

            }
        }

        /// <summary>
        /// Convenience overload that passes ignoreWarnings = true, so warnings never block the
        /// insert.
        /// </summary>
        public override IEnumerable<ISettleSaleReturnEvent> InsertItems(IEnumerable<ISettleSaleReturnEvent> items)
        {
            IEnumerable<IValidationResult> validationResults;

            return InsertItems(items, out validationResults, true);
        }

        /// <summary>
        /// Passes ignoreWarnings = false, so any warning-severity result makes the insert return an
        /// empty sequence.
        /// </summary>
        public override IEnumerable<ISettleSaleReturnEvent> InsertItems(IEnumerable<ISettleSaleReturnEvent> items,
                                                         out IEnumerable<IValidationResult> validationResults)
        {
            return InsertItems(items, out validationResults, false);
        }

        /// <summary>
        /// Wraps the whole insert, including the separate units of work in PerformInsertItems, in
        /// one transaction scope. On the warning path it returns before Complete is called, so the
        /// scope is disposed uncompleted. The warning check repeats the one inside
        /// PerformInsertItems against the same results.
        /// </summary>
        protected internal override IEnumerable<ISettleSaleReturnEvent> InsertItems(IEnumerable<ISettleSaleReturnEvent> items,
                                                                    out IEnumerable<IValidationResult> validationResults,
                                                                    bool ignoreWarnings)
        {
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                var ret = PerformInsertItems(items, out validationResults, ignoreWarnings);
                if (!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Warning))
                    {
                        return Enumerable.Empty<ISettleSaleReturnEvent>();
                    }
                }

                scope.Complete();

                return ret;
            }
        }

        /// <summary>
        /// Sorts the lines so that sale-event (invoice) lines come before all other lines; OrderBy
        /// is stable, so each group keeps its order. Then only lines that are IAmountsLine are
        /// passed on for remainder distribution.
        /// </summary>
        private void DistributeRemaindersForSettleSaleReturnEvent(ISettleSaleReturnEvent settleSaleReturnEvent)
        {
            DistributeRemainderHelper.DistributeRemainders(
                settleSaleReturnEvent.Lines.OrderBy(
                    a => a is ISettleSaleReturnToSaleEventLine ? 0 : 1).OfType<IAmountsLine>(),
                settleSaleReturnEvent);
        }

        /// <summary>
        /// Runs the sales gain or loss step and then the credit-note gain or loss step on the
        /// allocator. The `as` cast yields null for any implementation other than
        /// SettleSaleReturnEvent. transactions is null on the insert path and set on the preview
        /// path.
        /// </summary>
        private void ProcessGainOrLossForSettleSaleReturnEvent(GainOrLossAllocator gainOrLossAllocator,
                                                        ISettleSaleReturnEvent settleSaleReturnEvent,
                                                        IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
        {
            gainOrLossAllocator.ProcessSalesGainOrLoss(settleSaleReturnEvent as SettleSaleReturnEvent, transactions);

            gainOrLossAllocator.ProcessGainLossForCreditNote(settleSaleReturnEvent as SettleSaleReturnEvent);
        }

        /// <summary>
        /// The items are materialised once so that the three passes below see the same instances
        /// and any lazy source is enumerated only once.
        /// </summary>
        private IEnumerable<ISettleSaleReturnEvent> PerformInsertItems(IEnumerable<ISettleSaleReturnEvent> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            var itemsAsList = items.ToList();

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // Checking the reverse transactions
                foreach (var item in itemsAsList)
                {
                    // Reversals remove their customer allocation data (average days to pay and
                    // closed date) and submit it before the base insert runs.
                    if (item.IsReversal)
                    {
                        UpdateAllocationForCustomer(uow, item, ClosedVoucherUpdateType.Remove);
                    }
                }

                uow.SubmitChanges();
            }

            GainOrLossAllocator gainOrLossAllocator = new GainOrLossAllocator(CompanyFile);

            // Non-reversals share one allocator. Their remainders and gain or loss amounts are set
            // on the items before the base insert stores them, so the stored lines already carry
            // GainLossAmount.
            foreach (ISettleSaleReturnEvent item in itemsAsList.Where(item => !item.IsReversal))
            {
                DistributeRemaindersForSettleSaleReturnEvent(item);

                ProcessGainOrLossForSettleSaleReturnEvent(gainOrLossAllocator, item);
            }

            var ret = base.InsertItems(itemsAsList, out validationResults, ignoreWarnings);

            // On a blocking warning, the reversal updates already submitted above are not undone
            // here; only the outer scope's outcome governs them.
            if (!ignoreWarnings)
            {
                if (validationResults.Any(x => x.Severity == Severity.Warning))
                {
                    return Enumerable.Empty<ISettleSaleReturnEvent>();
                }
            }

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // Only the returned inserted items get AddOrUpdate allocation data, and reversals
                // are skipped because they were handled before the insert.
                foreach (var item in ret)
                {
                    if (!item.IsReversal)
                    {
                        UpdateAllocationForCustomer(uow, item, ClosedVoucherUpdateType.AddOrUpdate);
                    }
                }
                uow.SubmitChanges();
            }

            return ret;
        }



        protected override void OnUpdateEvent(IDataSession ds, ISettleSaleReturnEvent editedEvent)
        {
        }

        /// <summary>
        /// Delete hook. In order, it runs the base delete, detaches reversals that point at this
        /// event, hands the event's EventId to the PayCreditNoteOrHand sequence service, removes
        /// the customer allocation data, and then undoes the per-line credits and the event-level
        /// allocation. It is the inverse of OnInsertEvent.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, ISettleSaleReturnEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete);

            CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                .SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.PayCreditNoteOrHand, eventToDelete.EventId);

            UpdateAllocationForCustomer(ds, eventToDelete, ClosedVoucherUpdateType.Remove);

            DeleteApplyCredits(ds, eventToDelete);

            ApplyDeleteAllocatedAmount(ds, eventToDelete.DateOccurred, eventToDelete);
        }

        /// <summary>
        /// Finds every event whose ReversedSettleSaleReturnEventId is the deleted event's Id and
        /// sets that link to null on the loaded entities. The session must be an IUnitOfWork, or
        /// the cast throws.
        /// </summary>
        private void RemoveReversalReferenceToEvent(IDataSession ds, ISettleSaleReturnEvent eventToDelete)
        {            
            var credits = SettleSaleReturnEventRepository.GetSettleSaleReturnByReversalParent((IUnitOfWork)ds, eventToDelete.Id);

            foreach (var credit in credits)
            {
                credit.ReversedSettleSaleReturnEventId = null;
            }
        }

        /// <summary>
        /// For each sale-event line, it updates the customer's average days to pay and the sale's
        /// closed date. Add and AddOrUpdate set the closed date from this payment; every other
        /// update type, such as Remove, takes the deleted-payment path. Order lines are not
        /// touched.
        /// </summary>
        private void UpdateAllocationForCustomer(IDataSession session, ISettleSaleReturnEvent allocation, ClosedVoucherUpdateType updateType)
        {
            foreach (var line in allocation.Lines)
            {
                if (line is ISettleSaleReturnToSaleEventLine)
                {
                    ISettleSaleReturnToSaleEventLine creditInvoiceLine = (ISettleSaleReturnToSaleEventLine)line;
                    
                    var saleEventService = (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);

                    //Set Average Paid Days
                    saleEventService.UpdateCustomerAverageDaysToPay(session, creditInvoiceLine.SaleEventId, updateType, allocation.DateOccurred);

                    // Set Date Closed
                    if (updateType == ClosedVoucherUpdateType.AddOrUpdate || updateType == ClosedVoucherUpdateType.Add)
                    {
                        saleEventService.SetDateClosedForNewPayment(session, creditInvoiceLine.SaleEventId, allocation);
                    }
                    else
                    {
                        saleEventService.SetDateClosedForDeletedPayment(session, creditInvoiceLine.SaleEventId);
                    }
                }
            }
        }

        /// <summary>
        /// All invoice lines are applied before all order lines, whatever their order in Lines.
        /// </summary>
        private void ApplyCredits(IDataSession ds, ISettleSaleReturnEvent settleCreditEvent)
        {
            foreach (ISettleSaleReturnToSaleEventLine line in settleCreditEvent.Lines.OfType<ISettleSaleReturnToSaleEventLine>())
            {
                ApplyCreditToSaleEvent(ds, line);
            }

            foreach (ISettleSaleReturnToSaleOrderLine line in settleCreditEvent.Lines.OfType<ISettleSaleReturnToSaleOrderLine>())
            {
                ApplyCreditToSaleOrder(ds, line);
            }
        }

        /// <summary>
        /// Mirrors ApplyCredits, undoing the invoice lines first and then the order lines.
        /// </summary>
        private void DeleteApplyCredits(IDataSession ds, ISettleSaleReturnEvent settleCreditEvent)
        {
            foreach (ISettleSaleReturnToSaleEventLine line in settleCreditEvent.Lines.OfType<ISettleSaleReturnToSaleEventLine>())
            {
                RemoveApplyCreditForInvoice(ds, line);
            }

            foreach (ISettleSaleReturnToSaleOrderLine line in settleCreditEvent.Lines.OfType<ISettleSaleReturnToSaleOrderLine>())
            {
                RemoveApplyCreditForOrder(ds, line);
            }
        }

        /// <summary>
        /// Undoes ApplyCreditToSaleOrder for one order line. The order is reloaded in the current
        /// session, so the foreign check reads PaidToDate and PaidToDateForeign as they stand at
        /// delete time. The foreign amount is negated, and it stays null when the line has none.
        /// </summary>
        private void RemoveApplyCreditForOrder(IDataSession ds, ISettleSaleReturnToSaleOrderLine orderLine)
        {
            var orderService = (ISAPISaleOrderService) CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile);
                
            var orderEvent = (ISAPISaleOrder)orderService.GetItemById(ds, orderLine.SaleOrderId);

            // On delete, reverses the allocation made when the line was applied. For a
            // foreign-currency order the local amount is recomputed from the foreign amount at the
            // order's rate, rounded to 2 places away from zero (e.g. 100.00 foreign at rate 0.75
            // gives 133.33). When the order's foreign balance stands cleared, as after the credit
            // that took the outstanding local total in ApplyCreditToSaleOrder, the local paid to
            // date instead goes back to the foreign amount left paid, converted the same way, so
            // no rounding residue stays. A missing rate counts as 1. Otherwise the line's Amount
            // is used and must not be null.
            orderService.AddAllocationAmount(ds, orderLine.SaleOrderId, -(orderEvent.IsForeignSale ? (orderEvent.PaidToDateForeign == orderEvent.AmountForeign + orderEvent.EffectiveTaxAmountForeign ? orderEvent.PaidToDate.Value - decimal.Round((orderEvent.PaidToDateForeign.GetValueOrDefault(decimal.Zero) - orderLine.AmountForeign.GetValueOrDefault(decimal.Zero)) / (orderEvent.CurrencyExchangeRate.GetValueOrDefault(decimal.One)), 2, MidpointRounding.AwayFromZero) : decimal.Round(orderLine.AmountForeign.GetValueOrDefault(decimal.Zero) / (orderEvent.CurrencyExchangeRate.GetValueOrDefault(decimal.One)), 2, MidpointRounding.AwayFromZero)) : orderLine.Amount.Value), orderLine.AmountForeign == null ? null : new decimal?(-orderLine.AmountForeign.GetValueOrDefault(0)));
        }

        /// <summary>
        /// Undoes ApplyCreditToSaleEvent. It subtracts Amount minus GainLossAmount in local
        /// currency, for example 110.00 with a gain of 10.00 gives -100.00. It also subtracts the
        /// foreign amount, where a null foreign amount is sent as 0 rather than null. Amount must
        /// not be null.
        /// </summary>
        private void RemoveApplyCreditForInvoice(IDataSession ds, ISettleSaleReturnToSaleEventLine invoiceLine)
        {
            var saleEventService =
                (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);


            decimal amountExGst = invoiceLine.Amount.Value - (invoiceLine.GainLossAmount ?? 0);

            saleEventService.AddAllocationAmount(
                ds,
                invoiceLine.SaleEventId,
               -amountExGst,
                new decimal?(-invoiceLine.AmountForeign.GetValueOrDefault(0)));
        }

        /// <summary>
        /// Adds the line's credit to its sale event. The local part excludes the line's gain or
        /// loss (null counts as 0), for example Amount 105.00 and GainLossAmount 5.00 allocate
        /// 100.00. The foreign amount, null included, is passed unchanged.
        /// </summary>
        private void ApplyCreditToSaleEvent(IDataSession ds, ISettleSaleReturnToSaleEventLine creditLine)
        {
            var saleEventService =
                (ISAPISaleEventService) CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);
            decimal amount = creditLine.Amount.Value;

            var creditLineAmountForeign = creditLine.AmountForeign;
            var creditLineGainLossAmount = creditLine.GainLossAmount ?? 0;


            decimal amountExGst = amount - creditLineGainLossAmount; //reduce Amount, not foreign Amount

            saleEventService.AddAllocationAmount(
                ds,
                creditLine.SaleEventId,
                amountExGst,
                creditLineAmountForeign);


        }

        /// <summary>
        /// Adds the line's credit to its sale order. For a local order the line's Amount is used.
        /// Amount must be set even for foreign orders, because it is read before the branch.
        /// </summary>
        private void ApplyCreditToSaleOrder(IDataSession ds, ISettleSaleReturnToSaleOrderLine creditLine)
        {
            var orderService = (ISAPISaleOrderService) CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile);
            var orderEvent = (ISAPISaleOrder) orderService.GetItemById(ds, creditLine.SaleOrderId);

            decimal amount = creditLine.Amount.Value;
            decimal? amountForeign = creditLine.AmountForeign;

            if (orderEvent.IsForeignSale)
            {
                // The foreign branch checks whether this credit clears the order's foreign total.
                // If it does, the local amount is whatever local balance is outstanding, so no
                // rounding residue is left. For example, take 100.00 foreign at rate 0.3, which is
                // 333.33 local, with 50.00 already paid as 166.67. The final 50.00 would convert
                // to 166.67 on its own, but the outstanding 166.66 is used instead. A null
                // PaidToDateForeign makes the comparison false.
                if (orderEvent.PaidToDateForeign + creditLine.AmountForeign.GetValueOrDefault(0) ==
                    orderEvent.AmountForeign + orderEvent.EffectiveTaxAmountForeign)
                {
                    amount = orderEvent.Amount.Value + orderEvent.EffectiveTaxAmount.Value - orderEvent.PaidToDate.Value;
                }
                else
                {
                    // Foreign amount divided by the order's rate, rounded to 2 places away from
                    // zero; a missing rate counts as 1 and a missing foreign amount as 0.
                    amount = decimal.Round(creditLine.AmountForeign.GetValueOrDefault(decimal.Zero)/
                             orderEvent.CurrencyExchangeRate.GetValueOrDefault(decimal.One), 2,
                            MidpointRounding.AwayFromZero);
                }
            }

            orderService.AddAllocationAmount(ds, creditLine.SaleOrderId, amount, amountForeign);
        }
        /// <summary>
        /// Reduces the allocation of the event's SaleEventId by the event Amount and AmountForeign;
        /// SaleEventId and Amount must not be null. The card balance change is the sum of every
        /// line's GainLossAmount plus the local Amount of every order line. For example, gains of
        /// 2.50 and an order line of 100.00 give 102.50. The foreign card balance is also updated
        /// when the event has a currency and either that total or the order lines' summed
        /// AmountForeign is non-zero. Finally the sale's closed date is set from its new
        /// allocation.
        /// </summary>
        private void ApplyAllocatedAmount(IDataSession ds, DateTime dateOccurred, ISettleSaleReturnEvent settleSaleReturn)
        {
            var saleEventService = (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);
            saleEventService.AddAllocationAmount(ds, settleSaleReturn.SaleEventId.Value, -settleSaleReturn.Amount.Value, -settleSaleReturn.AmountForeign);

            var totalGainloss = settleSaleReturn.Lines.Sum(a => a.GainLossAmount ?? 0);

            var orderLines = settleSaleReturn.Lines.Where(x => x is ISettleSaleReturnToSaleOrderLine).ToArray();

            totalGainloss += orderLines.Sum(x => x.Amount.Value);

            if (totalGainloss != 0)
            {
                ApplyAllocatedAmountToCardBalance(ds, settleSaleReturn.CardId, totalGainloss);
            }

            if (settleSaleReturn.ForeignCurrencyId != null)
            {
                var roundOff = orderLines.Sum(x => x.AmountForeign) ?? 0;

                if (roundOff != 0 || totalGainloss != 0)
                {
                    ApplyAllocatedAmountToCardBalanceForeign(ds, settleSaleReturn.CardId, settleSaleReturn.ForeignCurrencyId.Value, totalGainloss, roundOff);
                }
            }           

            saleEventService.SetDateClosedForCreditSale(ds, settleSaleReturn.SaleEventId.Value);                            
        }

        /// <summary>
        /// Inverse of ApplyAllocatedAmount, with every amount sign flipped. A null SaleEventId or
        /// AmountForeign is read as 0 here instead of throwing. The foreign card update is gated on
        /// IsForeignPayment and still requires ForeignCurrencyId to be set.
        /// </summary>
        private void ApplyDeleteAllocatedAmount(IDataSession ds, DateTime dateOccurred, ISettleSaleReturnEvent settleSaleReturn)
        {
            var saleEventService = (ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile);
            saleEventService.AddAllocationAmount(ds, settleSaleReturn.SaleEventId.GetValueOrDefault(), settleSaleReturn.Amount.Value, settleSaleReturn.AmountForeign.GetValueOrDefault());

            var totalGainLoss = -settleSaleReturn.Lines.Sum(gainLossLine => gainLossLine.GainLossAmount ?? 0);

            var orderLines = settleSaleReturn.Lines.Where(x => x is ISettleSaleReturnToSaleOrderLine).ToArray();

            totalGainLoss -= orderLines.Sum(x => x.Amount.Value);

            if (totalGainLoss != 0)
            {
                ApplyAllocatedAmountToCardBalance(ds, settleSaleReturn.CardId, totalGainLoss);
            }

            if (settleSaleReturn.IsForeignPayment)
            {
                var roundOff = -orderLines.Sum(x => x.AmountForeign).GetValueOrDefault(decimal.Zero);

                if (roundOff != 0 || totalGainLoss != 0)
                {
                    ApplyAllocatedAmountToCardBalanceForeign(ds, settleSaleReturn.CardId,
                                                             settleSaleReturn.ForeignCurrencyId.Value, totalGainLoss,
                                                             roundOff);
                }
            }

            saleEventService.SetDateClosedForCreditSale(ds, settleSaleReturn.SaleEventId.GetValueOrDefault());
        }
        /// <summary>
        /// Does nothing when the event has no card. Otherwise it adds the signed amount to the card
        /// balance.
        /// </summary>
        private void ApplyAllocatedAmountToCardBalance(IDataSession ds, int? cardId, decimal amount)
        {
            if (cardId != null)
            {
                var cardBalanceService =
                    CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);

                cardBalanceService.UpdateCardBalance(ds, cardId.Value, amount);
            }
        }

        /// <summary>
        /// Does nothing when there is no card. Otherwise it updates the card's balance in the given
        /// currency with both the local and the foreign amounts.
        /// </summary>
        private void ApplyAllocatedAmountToCardBalanceForeign(IDataSession ds, int? cardId, int currencyId, decimal amount,
                                                              decimal amountForeign)
        {
            if (cardId != null)
            {
                var cardBalanceHistoryService = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
                cardBalanceHistoryService.UpdateCardBalanceForeign(ds, cardId.Value, currencyId, amount, amountForeign);
            }
        }

        /// <summary>
        /// True when at least one settlement references the job. The session must be an
        /// IUnitOfWork.
        /// </summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return SettleSaleReturnEventRepository.GetSettleSaleReturnByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return SettleSaleReturnEventRepository.GetSettleSaleReturnByCategoryIdCount((IUnitOfWork)ds, categoryId) > 0;
        }

        /// <summary>
        /// Clears the category on each settlement that references it and saves each one without
        /// validation, so any validation rules on the rest of the event cannot block the category
        /// removal.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var events = SettleSaleReturnEventRepository.GetSettleSaleReturnByCategoryId((IUnitOfWork)ds, categoryId);
            foreach (var sapiPurchase in events)
            {
                sapiPurchase.CategoryId = null;
                UpdateItemWithNoValidation(ds, sapiPurchase);
            }
        }

        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
        }


        /// <summary>
        /// Reads the next formatted PayCreditNoteOrHand identifier in its own unit of work. Unlike
        /// the private overload, it does not call the increment method.
        /// </summary>
        public string GetNextEventId()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                var serviceData = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                return serviceData.GetNextFormattedValue(uow, IdentifierSequenceEventType.PayCreditNoteOrHand);
            }
        }

        /// <summary>
        /// Assigns an identifier only when EventId is null or empty. It increments the
        /// PayCreditNoteOrHand sequence and keeps the existing EventId if the formatted result is
        /// empty. A caller-supplied EventId is never replaced.
        /// </summary>
        private void GetNextEventId(IDataSession ds, ISettleSaleReturnEvent item)
        {
            var serviceData = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (string.IsNullOrEmpty(item.EventId))
            {
                var value = serviceData.IncrementAndReturnFormattedValue(ds,
                                                                         IdentifierSequenceEventType.PayCreditNoteOrHand);

                if (value != string.Empty)
                {
                    item.EventId = value;
                }
            }
        }

        /// <summary>
        /// Runs before insert validation, so validation already sees the assigned EventId.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, ISettleSaleReturnEvent item)
        {
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// A settlement cannot be created without a source sale event; callers must use
        /// GetNewItem(ISaleEvent).
        /// </summary>
        public override ISettleSaleReturnEvent GetNewItem()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Creates a blank event through the base class and ties it to the source by setting
        /// SaleEventId to the source's entity Id. The source must implement IEntity.
        /// </summary>
        public ISettleSaleReturnEvent GetNewItem(ISaleEvent source)
        {
            var retval = (ISAPISettleSaleReturnEvent) base.GetNewItem();
            retval.SaleEventId = ((IEntity)source).Id;
            return retval;
        }

        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, ISettleSaleReturnEvent itemToUpdate)
        {
            return base.PerformUpdateValidation(ds, itemToUpdate);
        }

        /// <summary>
        /// Adds one InvalidReference error for each invoice line whose SaleEventId does not resolve
        /// and each order line whose SaleOrderId does not resolve; duplicates give one error per
        /// line. The base results must be an IList or null, or the cast throws. The lookups use the
        /// services' session-less GetItemById overloads.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, ISettleSaleReturnEvent itemToInsert)
        {
            var ret = (IList<IValidationResult>)base.PerformInsertValidation(ds, itemToInsert) ?? new List<IValidationResult>();

            var saleEventService =
                Application.CreateService<ISAPISaleEventService>(CompanyFile);

            var saleOrderService =
                Application.CreateService<ISAPISaleOrderService>(CompanyFile);

            foreach (ISettleSaleReturnToSaleEventLine invoiceLine in itemToInsert.Lines.OfType<ISettleSaleReturnToSaleEventLine>())
            {
                var saleEvent = saleEventService.GetItemById(invoiceLine.SaleEventId);
                if (saleEvent == null)
                {
                    ret.Add(new ValidationResult()
                    {
                        BusinessObject = invoiceLine,
                        Code = ValidationCodes.InvalidReference,
                        Severity = Severity.Error,
                        PropertyName = "SaleEventId"
                    });
                }
            }

            foreach (ISettleSaleReturnToSaleOrderLine orderLine in itemToInsert.Lines.OfType<ISettleSaleReturnToSaleOrderLine>())
            {
                var order = saleOrderService.GetItemById(orderLine.SaleOrderId);
                if (order == null)
                {
                    ret.Add(new ValidationResult()
                    {
                        BusinessObject = orderLine,
                        Code = ValidationCodes.InvalidReference,
                        Severity = Severity.Error,
                        PropertyName = "SaleOrderId"
                    });
                }
            }

            return ret;
        }
    }
}
