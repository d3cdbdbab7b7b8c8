/*
 * Loads, saves, builds and queries purchase events (bills). Every bill a read returns has
 * MarkPurchaseLoaded called on it, either in GetItemById or in the Loaded helper. Update saves the
 * bill through the base and then reconciles its lines with the stored ones: each current line is
 * marked added or modified, stored lines missing from the bill are removed, and tax transactions
 * that no current line still holds are removed. New bills come from a template, an order or a
 * quote; the header is copied and each line is converted to the matching bill line kind. The
 * remaining members count, search and check for duplicate bills by card, job, tax code, event id
 * or supplier reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The purchases (bills), read with their lines and the lines' tax; a bill made from an order or a quote.
    /// </summary>
    public class PurchaseEventRepository : BusinessEventRepositoryBase<PurchaseEvent, ISAPIPurchaseEvent>, IPurchaseEventRepository
    {
        /// <summary>
        /// Reads through Table directly, not through the base lookup that the overload below uses.
        /// Null for an unknown id, and MarkPurchaseLoaded then does not run.
        /// </summary>
        public override ISAPIPurchaseEvent GetItemById(IUnitOfWork uow, int id)
        {
            var item = Table(uow).FirstOrDefault(e => e.RecordID == id);
            item?.MarkPurchaseLoaded();
            return item;
        }

        public override ISAPIPurchaseEvent GetItemById(IUnitOfWork uow, bool attachToContext, int id)
        {
            // The cast expects the base to return a PurchaseEvent; a null result passes through
            // the cast and the null-conditional call.
            var item = (PurchaseEvent)base.GetItemById(uow, attachToContext, id);
            item?.MarkPurchaseLoaded();
            return item;
        }

        /// <summary>
        /// Saves the bill with its lines as they are now: the lines it still has (changed or new), the ones it no
        /// longer has deleted, and the tax transactions the lines no longer hold deleted.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPIPurchaseEvent item)
        {
            var context = (HuxleyDataContext)uow;
            var purchase = (PurchaseEvent)item;
            // Stored lines are read with AsNoTracking before anything changes, so they reflect the
            // database and stay apart from the tracked lines on the bill. They are the baseline
            // for deciding what to delete.
            var stored = context.Set<PurchaseEventLineBase>().AsNoTracking().Where(l => l.PurchaseEventId == purchase.RecordID).ToList();
            // Maps each stored line id to the tax transaction id that line holds; the id is null
            // for line kinds other than financial and historical.
            var storedTaxTransactions = stored.ToDictionary(l => l.RecordID, TaxTransactionIdOf);
            // Only lines that are not new count as kept. A new line's RecordID is ignored, so a
            // new line cannot protect a stored line from deletion.
            var kept = new HashSet<int>(purchase.PurchaseEventLines.Where(l => !l.IsNew).Select(l => l.RecordID));
            var heldTaxTransactions = new HashSet<int>(purchase.PurchaseEventLines.Select(TaxTransactionIdOf).Where(id => id.HasValue).Select(id => id.Value));

            // The line states are set after this call, so whatever the base did to the lines is
            // replaced by Added or Modified.
            base.Update(uow, item);
            foreach (var line in purchase.PurchaseEventLines)
            {
                // The foreign key is set on every line, new ones included, so each saved line
                // belongs to this bill.
                line.PurchaseEventId = purchase.RecordID;
                var entry = context.Entry(line);
                // A new line is inserted. Any other line is marked Modified as a whole, so all its
                // columns are written even if none changed.
                entry.State = line.IsNew ? EntityState.Added : EntityState.Modified;
                // Applies only to lines that exist in the store and held a tax transaction there.
                if (storedTaxTransactions.TryGetValue(line.RecordID, out var storedTaxTransactionId) && storedTaxTransactionId.HasValue)
                {
                    // The tax transaction the stored line holds, so that the line lets go of it before it is deleted.
                    entry.Property("TaxTransactionId").OriginalValue = storedTaxTransactionId;
                }
            }

            // Deletes stored lines whose ids are not among the bill's current non-new lines.
            foreach (var line in stored.Where(l => !kept.Contains(l.RecordID)))
            {
                // EF Core cannot track two instances with the same key. The already tracked
                // instance is therefore removed when there is one; otherwise the AsNoTracking copy
                // is attached and marked for deletion.
                context.Remove(context.Set<PurchaseEventLineBase>().Local.FirstOrDefault(l => l.RecordID == line.RecordID) ?? line);
            }

            // Distinct keeps a tax transaction that two stored lines shared from being removed
            // twice.
            foreach (var taxTransactionId in storedTaxTransactions.Values.Where(id => id.HasValue && !heldTaxTransactions.Contains(id.Value)).Select(id => id.Value).Distinct())
            {
                // Looks among the tracked entities first and queries the store only when none is
                // tracked, for the same single-instance reason as above.
                var taxTransaction = context.Set<TaxTransaction>().Local.FirstOrDefault(t => t.RecordID == taxTransactionId)
                    ?? context.Set<TaxTransaction>().FirstOrDefault(t => t.RecordID == taxTransactionId);
                // A transaction no longer in the store is skipped.
                if (taxTransaction != null)
                {
                    context.Remove(taxTransaction);
                }
            }
        }

        /// <summary>
        /// For a financial or historical line, uses the id of the loaded StoredTaxTransaction when
        /// that id is positive, and the TaxTransactionId foreign key otherwise. Any other line kind
        /// gives null. Example: StoredTaxTransaction with RecordID 0 and TaxTransactionId 42 gives
        /// 42.
        /// </summary>
        private static int? TaxTransactionIdOf(PurchaseEventLineBase line)
        {
            switch (line)
            {
                case PurchaseEventFinancialLine financialLine:
                    // When StoredTaxTransaction is null, the lifted comparison is false, so the
                    // foreign key value is returned.
                    return financialLine.StoredTaxTransaction?.RecordID > 0 ? financialLine.StoredTaxTransaction.RecordID : financialLine.TaxTransactionId;
                case PurchaseEventHistoricalLine historicalLine:
                    return historicalLine.StoredTaxTransaction?.RecordID > 0 ? historicalLine.StoredTaxTransaction.RecordID : historicalLine.TaxTransactionId;
                default:
                    return null;
            }
        }

        public IPurchaseEventLine GetNewLine() => new PurchaseEventLine();

        public IPurchaseEvent GetNewItem(ISAPIPurchaseEventTemplate template)
        {
            var source = (PurchaseEventTemplate)template;
            // The bill records the template it was made from.
            var purchase = new PurchaseEvent { SourceTemplateId = source.Id };
            // The tax-inclusive flag is set after this copy, so the copy cannot overwrite it.
            EntityCopy.Properties(source, purchase);
            // The template's TaxInclusiveAmounts is stored in the event's property bag under
            // IsTaxInclusiveOnScreen.
            purchase.Properties[EventPropertyKeys.IsTaxInclusiveOnScreen] = new PropertyObject(source.TaxInclusiveAmounts);
            // Cast throws if a template line is not a PurchaseEventLineTemplateBase.
            foreach (var templateLine in source.Lines.Cast<PurchaseEventLineTemplateBase>())
            {
                var line = EntityCopy.Line<PurchaseEventLineBase>(templateLine, "Template", "");
                // A template line that yields no bill line is left out rather than added as null.
                if (line != null)
                {
                    purchase.Lines.Add(line);
                }
            }
            return purchase;
        }

        public IPurchaseEventItemLine GetNewItemLine() => new PurchaseEventItemLine();

        public IPurchaseEventFreightLine GetNewFreightLine() => new PurchaseEventFreightLine();

        public IPurchaseEventMiscellaneousLine GetNewMiscellaneousLine() => new PurchaseEventMiscellaneousLine();

        public IPurchaseEventProfessionalLine GetNewProfessionalLine() => new PurchaseEventProfessionalLine();

        public IPurchaseEventSubTotalLine GetNewSubTotalLine() => new PurchaseEventSubTotalLine();

        public IPurchaseEventHeaderLine GetNewHeaderLine() => new PurchaseEventHeaderLine();

        public IPurchaseEventHistoricalLine GetNewHistoricalLine() => new PurchaseEventHistoricalLine();

        public IEnumerable<ISAPIPurchaseEvent> GetPurchaseEventsByReversedPurchaseEventId(IUnitOfWork uow, int purchaseEventId)
        {
            // Returns only reversal events whose ReversalBusinessEventId is the given bill.
            return Loaded(Table(uow).Where(e => e.IsReversal && e.ReversalBusinessEventId == purchaseEventId));
        }

        public int GetPurchasesByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts bills that have at least one financial or historical line on the job, so a
            // bill with two such lines counts once.
            return WithJob(uow, jobId).Count();
        }

        public int GetPurchasesByCardIdCount(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Count(e => e.CardId == cardId);
        }

        public bool HasReferencedCard(IUnitOfWork uow, int cardId)
        {
            // Any stops at the first match, unlike the count above.
            return Table(uow).Any(e => e.CardId == cardId);
        }

        public IEnumerable<ISAPIPurchaseEvent> GetPurchasesByJobId(IUnitOfWork uow, int jobId)
        {
            return Loaded(WithJob(uow, jobId));
        }

        public IEnumerable<IBusinessEventBase> GetPurchasesByTaxCodeId(IUnitOfWork uow, int taxCodeId)
        {
            // A bill matches when any of its financial or historical lines uses the tax code;
            // other line kinds are not checked.
            return Loaded(Table(uow).Where(e => e.PurchaseEventLines.OfType<PurchaseEventFinancialLine>().Any(l => l.TaxCodeId == taxCodeId)
                                                || e.PurchaseEventLines.OfType<PurchaseEventHistoricalLine>().Any(l => l.TaxCodeId == taxCodeId)));
        }

        public IEnumerable<int> GetPurchasesIdByEventId(IUnitOfWork uow, string eventId)
        {
            // Several bills can share an EventId, so this returns a list of record ids.
            return Table(uow).Where(e => e.EventId == eventId).Select(e => e.RecordID).ToList();
        }

        public IEnumerable<int> GetPurchasesIdByReferenceForCard(IUnitOfWork uow, string referenceForCard)
        {
            return Table(uow).Where(e => e.ReferenceForCard == referenceForCard).Select(e => e.RecordID).ToList();
        }

        public Dictionary<int, int> GetPurchaseEventIdListBySourcePurchaseOrderIdList(IUnitOfWork uow, List<int> purchaseOrderIdList)
        {
            // When more than one bill came from the same order, the highest RecordID wins.
            // Example: bills 12 and 15 from order 3 give {3: 15}. Orders with no bill are left out
            // of the dictionary.
            return Table(uow).Where(e => e.SourcePurchaseOrderId.HasValue && purchaseOrderIdList.Contains(e.SourcePurchaseOrderId.Value))
                .Select(e => new { OrderId = e.SourcePurchaseOrderId.Value, e.RecordID })
                .AsEnumerable()
                .GroupBy(e => e.OrderId)
                .ToDictionary(g => g.Key, g => g.Max(e => e.RecordID));
        }

        public string GetNextAvailableEventIdOrNull(IUnitOfWork uow, List<string> eventIds)
        {
            // Fetches, in one query, only the candidates already in use. Returns the first free
            // candidate in the caller's order, or null when every candidate is taken. Example:
            // candidates B01, B02, B03 with B01 stored give B02.
            var used = new HashSet<string>(Table(uow).Where(e => eventIds.Contains(e.EventId)).Select(e => e.EventId));
            return eventIds.FirstOrDefault(id => !used.Contains(id));
        }

        public bool IsDuplicatePurchaseEvent(IUnitOfWork uow, string eventId)
        {
            // True only when two or more bills carry the id, so a saved bill that matches itself
            // once is not a duplicate.
            return Table(uow).Count(e => e.EventId == eventId) > 1;
        }

        public bool IsDuplicatePurchaseEvent(IUnitOfWork uow, string eventId, int? purchaseEventId, int? purchaseOrderId, int? purchaseQuoteId)
        {
            // A null or empty event id is never a duplicate.
            if (string.IsNullOrEmpty(eventId))
            {
                return false;
            }

            var context = (HuxleyDataContext)uow;
            // Checks the id across bills, purchase orders and purchase quotes. In each table, the
            // record being edited is excluded by its own id, and a null id excludes nothing.
            // Example: editing order 8 with P100 clashes only with another order, a bill or a
            // quote that carries P100.
            return Table(uow).Any(e => e.EventId == eventId && (purchaseEventId == null || e.RecordID != purchaseEventId))
                || context.GetTable<PurchaseOrder>().Any(o => o.EventId == eventId && (purchaseOrderId == null || o.RecordID != purchaseOrderId))
                || context.GetTable<PurchaseQuote>().Any(q => q.EventId == eventId && (purchaseQuoteId == null || q.RecordID != purchaseQuoteId));
        }

        public IEnumerable<int> IsDuplicateSupplierInvoice(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId)
        {
            // With no supplier reference there is nothing to compare, so the result is empty.
            if (string.IsNullOrEmpty(referenceForCard))
            {
                return Enumerable.Empty<int>();
            }

            // Finds bills with the same card and supplier reference, other than the bill being
            // edited, and returns every such id.
            return Table(uow).Where(e => e.CardId == cardId && e.ReferenceForCard == referenceForCard && e.RecordID != excludeThisRecordId)
                .Select(e => e.RecordID).ToList();
        }

        public string GetDuplicateSupplierInvoiceId(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId)
        {
            if (string.IsNullOrEmpty(referenceForCard))
            {
                return null;
            }

            // Returns the EventId of the matching bill with the lowest RecordID, or null when none
            // match.
            return Table(uow).Where(e => e.CardId == cardId && e.ReferenceForCard == referenceForCard && e.RecordID != excludeThisRecordId)
                .OrderBy(e => e.RecordID).Select(e => e.EventId).FirstOrDefault();
        }

        public ISAPIPurchaseEvent GetPurchaseEvent(ISAPIPurchaseOrder purchaseOrder)
        {
            // No order gives no bill.
            if (purchaseOrder == null)
            {
                return null;
            }

            // Card, event id, currency and exchange rate are carried over from the order; the date
            // becomes today.
            var purchase = NewFrom(purchaseOrder.CardId, purchaseOrder.EventId, purchaseOrder.ForeignCurrencyId, purchaseOrder.CurrencyExchangeRate, purchaseOrder.SourceTemplateId);
            // Bills are looked up by this id in GetPurchaseEventIdListBySourcePurchaseOrderIdList
            // and GetPurchasesByOriginatingOrderId.
            purchase.SourcePurchaseOrderId = purchaseOrder.Id;
            foreach (var line in purchaseOrder.Lines)
            {
                purchase.Lines.Add(CopyLine(line));
            }
            return purchase;
        }

        public ISAPIPurchaseEvent GetPurchaseEvent(ISAPIPurchaseQuote purchaseQuote)
        {
            if (purchaseQuote == null)
            {
                return null;
            }

            var purchase = NewFrom(purchaseQuote.CardId, purchaseQuote.EventId, purchaseQuote.ForeignCurrencyId, purchaseQuote.CurrencyExchangeRate, purchaseQuote.SourceTemplateId);
            purchase.SourcePurchaseQuoteId = purchaseQuote.Id;
            // Unlike an order, a quote also passes on its CategoryId.
            purchase.CategoryId = purchaseQuote.CategoryId;
            foreach (var line in purchaseQuote.Lines)
            {
                purchase.Lines.Add(CopyLine(line));
            }
            return purchase;
        }

        public int? GetBusinessEventCreatedByScreenById(IUnitOfWork uow, int purchaseEventId)
        {
            // Null both when no bill has the id and when the bill has no screen recorded.
            return Table(uow).Where(e => e.RecordID == purchaseEventId).Select(e => e.CreatedByScreenId).FirstOrDefault();
        }

        public DateTime GetLastPaymentSettlementDate(IUnitOfWork uow, int purchaseEventId)
        {
            // Passing null leaves out no payment.
            return GetLastPaymentSettlementDate(uow, purchaseEventId, null);
        }

        public DateTime GetLastPaymentSettlementDateExcludingThisPayment(IUnitOfWork uow, int purchaseEventId, int paymentEventId)
        {
            return GetLastPaymentSettlementDate(uow, purchaseEventId, paymentEventId);
        }

        public bool IsDiscountEvent(IUnitOfWork uow, int purchaseEventId)
        {
            // False both for a bill whose origin is not Discount and for an unknown id.
            return Table(uow).Any(e => e.RecordID == purchaseEventId && e.Origin == VoucherOrigin.Discount);
        }

        public IEnumerable<ISAPIPurchaseEvent> GetPurchasesByOriginatingQuoteId(IUnitOfWork uow, int purchaseQuoteId)
        {
            return Loaded(Table(uow).Where(e => e.SourcePurchaseQuoteId == purchaseQuoteId));
        }

        public IEnumerable<ISAPIPurchaseEvent> GetPurchasesByOriginatingOrderId(IUnitOfWork uow, int purchaseOrderId)
        {
            return Loaded(Table(uow).Where(e => e.SourcePurchaseOrderId == purchaseOrderId));
        }

        public void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId)
        {
            // SetReimbursed saves at once, and does nothing when the line is not found.
            SetReimbursed(uow, eventId, lineId, true);
        }

        public void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId)
        {
            SetReimbursed(uow, eventId, lineId, false);
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // Only the flag is set on the loaded bills; nothing in this method saves the change.
            foreach (var evt in Table(uow).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        /// <summary>
        /// The latest date of the payments, debit settlements and refunds applied to the bill (leaving out one
        /// payment when asked); the bill's own date when none is.
        /// </summary>
        private static DateTime GetLastPaymentSettlementDate(IUnitOfWork uow, int purchaseEventId, int? excludedPaymentId)
        {
            // A new factory is made on each call; each cast expects the returned repository to
            // implement the matching interface.
            var factory = new RepositoryFactory();
            var dates = new[]
            {
                ((IPayBillEventRepository)factory.GetRepository<ISAPIPayBillEvent>()).GetLastPaymentDateForPurchase(uow, purchaseEventId, excludedPaymentId),
                ((ISettlePurchaseReturnEventRepository)factory.GetRepository<ISAPISettlePurchaseReturnEvent>()).GetLastSettlementDateForPurchase(uow, purchaseEventId, excludedPaymentId),
                ((IReceiveRefundEventRepository)factory.GetRepository<ISAPIReceiveRefundEvent>()).GetLastRefundDateForPurchase(uow, purchaseEventId, excludedPaymentId)
            };
            // Dates that are null are dropped, and DefaultIfEmpty gives MinValue when no source
            // has one. Example: a payment on 3 March, no settlement and a refund on 10 March give
            // 10 March.
            var last = dates.Where(d => d.HasValue).Select(d => d.Value).DefaultIfEmpty(DateTime.MinValue).Max();
            if (last == DateTime.MinValue)
            {
                // With nothing applied, the result falls back to the bill's DateOccurred. An
                // unknown bill id gives default(DateTime), which is MinValue.
                last = Table(uow).Where(e => e.RecordID == purchaseEventId).Select(e => e.DateOccurred).FirstOrDefault();
            }
            return last;
        }

        private static IQueryable<PurchaseEvent> WithJob(IUnitOfWork uow, int jobId)
        {
            // The count and the list of bills on a job both use this filter, so they agree.
            return Table(uow).Where(e => e.PurchaseEventLines.OfType<PurchaseEventFinancialLine>().Any(l => l.JobId == jobId)
                                         || e.PurchaseEventLines.OfType<PurchaseEventHistoricalLine>().Any(l => l.JobId == jobId));
        }

        private static List<ISAPIPurchaseEvent> Loaded(IQueryable<PurchaseEvent> purchases)
        {
            // The query is materialised first so that each bill can be marked loaded before it is
            // returned.
            var list = purchases.ToList();
            list.ForEach(p => p.MarkPurchaseLoaded());
            return list.Cast<ISAPIPurchaseEvent>().ToList();
        }

        private static void SetReimbursed(IUnitOfWork uow, int eventId, int lineId, bool reimbursed)
        {
            // The bill id and the line id must both match, so a line id that belongs to another
            // bill changes nothing.
            var line = ((HuxleyDataContext)uow).Set<PurchaseEventFinancialLine>()
                .FirstOrDefault(l => l.PurchaseEventId == eventId && l.RecordID == lineId);
            if (line == null)
            {
                return;
            }

            line.IsReimbursed = reimbursed;
            // Saves at once through the unit of work, unlike UpdateDocumentAction.
            uow.SubmitChanges();
        }

        private static PurchaseEventItemLine ItemLine(int? itemId, int? locationId, decimal unitCount, decimal unitPrice, decimal? unitAmountInclusive, decimal percentDiscount)
        {
            return new PurchaseEventItemLine
            {
                ItemId = itemId,
                LocationId = locationId,
                UnitCount = unitCount,
                UnitPrice = unitPrice,
                UnitAmountInclusive = unitAmountInclusive,
                PercentDiscount = percentDiscount
            };
        }

        /// <summary>
        /// The date is always DateTime.Today, not the date of the order or quote.
        /// </summary>
        private static PurchaseEvent NewFrom(int? cardId, string eventId, int? foreignCurrencyId, decimal? exchangeRate, int? sourceTemplateId)
        {
            return new PurchaseEvent
            {
                CardId = cardId,
                EventId = eventId,
                DateOccurred = DateTime.Today,
                ForeignCurrencyId = foreignCurrencyId,
                CurrencyExchangeRate = exchangeRate,
            };
        }

        /// <summary>The bill's line for a line of an order or a quote: its kind, account, job, amounts, units and tax.</summary>
        private static IPurchaseEventLineBase CopyLine(IOrderVoucherLineBase line)
        {
            // Order and quote item lines become item lines with their item, location, units, price
            // and discount. Freight, miscellaneous, professional, subtotal and header lines map to
            // the bill line of the same kind. Any other line becomes a plain PurchaseEventLine.
            PurchaseEventLineBase copy;
            if (line is IPurchaseOrderItemLine orderItemLine)
            {
                copy = ItemLine(orderItemLine.ItemId, orderItemLine.LocationId, orderItemLine.UnitCount, orderItemLine.UnitAmount.Value, orderItemLine.UnitAmountInclusive, orderItemLine.PercentDiscount);
            }
            else if (line is IPurchaseQuoteItemLine quoteItemLine)
            {
                copy = ItemLine(quoteItemLine.ItemId, quoteItemLine.LocationId, quoteItemLine.UnitCount, quoteItemLine.UnitAmount.Value, quoteItemLine.UnitAmountInclusive, quoteItemLine.PercentDiscount);
            }
            else if (line is IPurchaseOrderFreightLine || line is IPurchaseQuoteFreightLine)
            {
                copy = new PurchaseEventFreightLine();
            }
            else if (line is IPurchaseOrderMiscellaneousLine || line is IPurchaseQuoteMiscellaneousLine)
            {
                copy = new PurchaseEventMiscellaneousLine();
            }
            else if (line is IPurchaseOrderProfessionalLine || line is IPurchaseQuoteProfessionalLine)
            {
                copy = new PurchaseEventProfessionalLine();
            }
            else if (line is IPurchaseOrderSubTotalLine || line is IPurchaseQuoteSubTotalLine)
            {
                copy = new PurchaseEventSubTotalLine();
            }
            else if (line is IPurchaseOrderHeaderLine || line is IPurchaseQuoteHeaderLine)
            {
                copy = new PurchaseEventHeaderLine();
            }
            else
            {
                copy = new PurchaseEventLine();
            }

            copy.Description = line.Description;
            // Account, job, amounts and tax are copied only when the source is a financial line
            // and the copy is a PurchaseEventFinancialLine.
            if (line is IVoucherFinancialLine financialLine && copy is PurchaseEventFinancialLine purchaseLine)
            {
                purchaseLine.AccountId = financialLine.AccountId;
                purchaseLine.JobId = financialLine.JobId;
                purchaseLine.AmountValue = financialLine.Amount.Value;
                purchaseLine.AmountForeign = financialLine.AmountForeign;
                // The as cast passes null to Copy when the source's tax transaction is not a
                // TaxTransaction.
                purchaseLine.TaxTransaction = PurchaseEventTaxTransactions.Copy(financialLine.TaxTransaction as TaxTransaction, false);
                // Here only quote lines bring units, unit amount and discount onto a unit-line
                // copy; order lines get units only through ItemLine above.
                if (purchaseLine is PurchaseEventUnitLine serviceLine && line is IPurchaseQuoteLine quoteLine)
                {
                    serviceLine.UnitCount = quoteLine.UnitCount;
                    serviceLine.UnitAmount = quoteLine.UnitAmount;
                    serviceLine.UnitAmountInclusive = quoteLine.UnitAmountInclusive;
                    serviceLine.PercentDiscount = quoteLine.PercentDiscount;
                }
            }
            return copy;
        }
    }
}
