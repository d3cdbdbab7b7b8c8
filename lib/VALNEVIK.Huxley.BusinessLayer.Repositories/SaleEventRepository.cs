/*
 * Builds unsaved sales from templates, sale orders and sale quotes, and answers lookups on sales
 * by number, customer, job, tax code, quote or reversal. New sales from orders and quotes go
 * through AddLine, which fixes each copied line's amount and unit price. The two settlement-date
 * methods share LastSettlementDate and differ only in the payment they leave out. The bulk updates
 * change tracked sales and do not save.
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
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The sales (invoices) of a company file, with their lines and payment schedules.
    /// </summary>
    public class SaleEventRepository : BusinessEventRepositoryBase<SaleEvent, ISAPISaleEvent>, ISaleEventRepository
    {
        public override ISAPISaleEvent GetItemById(IUnitOfWork uow, int id)
        {
            // Unlike the payment repositories, no lines are included here. InvokeOnLoaded runs
            // only for a found sale.
            var item = Table(uow).FirstOrDefault(e => e.RecordID == id);
            item?.InvokeOnLoaded();
            return item;
        }

        public ISaleEventLine GetNewLine() => new SaleEventLine();

        /// <summary>
        /// The sale keeps the template's id as its source, and a line is copied only when
        /// EntityCopy.Line returns one.
        /// </summary>
        public ISaleEvent GetNewItem(ISAPISaleEventTemplate template)
        {
            // The cast throws InvalidCastException unless the template is this layer's
            // SaleEventTemplate.
            var source = (SaleEventTemplate)template;
            var sale = new SaleEvent { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, sale);
            // Set after the property copy, so the template's TaxInclusiveAmounts decides the
            // on-screen tax-inclusive setting whatever the copy left in Properties.
            sale.Properties[EventPropertyKeys.IsTaxInclusiveOnScreen] = new PropertyObject(source.TaxInclusiveAmounts);
            foreach (var templateLine in source.Lines.Cast<SaleEventLineTemplateBase>())
            {
                var line = EntityCopy.Line<SaleEventLineBase>(templateLine, "Template", "");
                if (line != null)
                {
                    sale.Lines.Add(line);
                }
            }
            return sale;
        }

        /// <summary>
        /// Each factory here returns a new, unsaved line or schedule that no session tracks.
        /// </summary>
        public ISaleEventItemLine GetNewItemLine() => new SaleEventItemLine();

        public ISaleEventFreightLine GetNewFreightLine() => new SaleEventFreightLine();

        public IInvoicePaymentSchedule GetNewPaymentSchedule() => new InvoicePaymentSchedule();

        public ISaleEventSubTotalLine GetNewSubTotalLine() => new SaleEventSubTotalLine();

        public ISaleEventHeaderLine GetNewHeaderLine() => new SaleEventHeaderLine();

        public ISaleEventTimeBillingLine GetNewTimeBillingLine() => new SaleEventTimeBillingLine();

        public ISaleEventMiscellaneousLine GetNewMiscellaneousLine() => new SaleEventMiscellaneousLine();

        public ISaleEventProfessionalLine GetNewProfessionalLine() => new SaleEventProfessionalLine();

        public ISaleEventHistoricalLine GetNewHistoricalLine() => new SaleEventHistoricalLine();

        /// <summary>The sale with the most recent number (the highest record with one).</summary>
        public IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow)
        {
            // Picks the newest record with a non-empty number by RecordID, not the highest number.
            // With record 10 numbered and record 11 blank, record 10's number is returned. With no
            // numbered sale the result is null.
            var eventId = Table(uow).Where(e => e.EventId != null && e.EventId != "").OrderByDescending(e => e.RecordID).Select(e => e.EventId).FirstOrDefault();
            return eventId == null ? null : EventIdentifier.From(eventId);
        }

        public int GetSalesByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // A sale counts once however many of its lines use the job.
            return Table(uow).Count(e => e.SaleEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPISaleEvent> GetSalesByJobId(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Where(e => e.SaleEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<IBusinessEventBase> GetSalesByTaxCodeId(IUnitOfWork uow, int taxCodeId)
        {
            // Only financial lines carry a tax code, so OfType limits the match to them.
            return Table(uow).Where(e => e.SaleEventLines.OfType<SaleEventFinancialLine>().Any(l => l.TaxCodeId == taxCodeId)).ToList();
        }

        public int? GetBusinessEventCreatedByScreenById(IUnitOfWork uow, int saleEventId)
        {
            return Table(uow).Where(e => e.RecordID == saleEventId).Select(e => e.CreatedByScreenId).FirstOrDefault();
        }

        /// <summary>The date of the last payment or credit settlement applied to the sale (its own date when none).</summary>
        public DateTime GetLastPaymentSettlementDate(IUnitOfWork uow, int saleEventId)
        {
            // Passing null leaves no payment out of the dates.
            return LastSettlementDate(uow, saleEventId, null);
        }

        public DateTime GetLastPaymentSettlementDateExcludingThisPayment(IUnitOfWork uow, int saleEventId, int paymentEventId)
        {
            // Leaves out the given payment, so a payment being edited does not count its own date.
            return LastSettlementDate(uow, saleEventId, paymentEventId);
        }

        /// <summary>A discount is a credit made by GetNewDiscount (its origin says so).</summary>
        public bool IsDiscountEvent(IUnitOfWork uow, int saleEventId)
        {
            // False both for an unknown id and for a sale of another origin.
            return Table(uow).Any(e => e.RecordID == saleEventId && e.Origin == VoucherOrigin.InvoiceDiscount);
        }

        public IEnumerable<ISAPISaleEvent> GetSalesByOriginatingQuoteId(IDataSession ds, int saleQuoteId)
        {
            return Table(ds).Where(e => e.SourceSaleQuoteId == saleQuoteId).ToList();
        }

        public IEnumerable<ISAPISaleEvent> GetSaleEventsByReversedSaleEventId(IDataSession ds, int saleEventId)
        {
            return Table(ds).Where(e => e.ReversalBusinessEventId == saleEventId).ToList();
        }

        public IEnumerable<ISAPISaleEvent> GetSalesByActivitySlipTransactionId(IUnitOfWork uow, int activitySlipTransactionId)
        {
            return Table(uow).Where(e => e.ActivitySlipTransactionId == activitySlipTransactionId).ToList();
        }

        /// <summary>A new sale made from the sale order: its customer, terms and lines; the order is its source.</summary>
        public ISAPISaleEvent GetSaleEvent(ISAPISaleOrder saleOrder)
        {
            var order = (SaleOrder)saleOrder;
            var sale = new SaleEvent { SourceSaleOrderId = order.Id };
            // The extra names passed here are the sale's number, date, status, paid-to-date,
            // document action and totals. The quote path below passes the same list, so a change
            // to one should be matched in the other.
            EntityCopy.Properties(order, sale, "EventId", "DateOccurred", "Status", "PaidToDateValue", "PaidToDateForeign", "DocumentActionPerformed", "AmountForeign", "AmountTotal", "EffectiveTaxTotal");
            foreach (var orderLine in order.Lines.Cast<SaleOrderLineBase>())
            {
                AddLine(sale, orderLine, "SaleOrder");
            }
            return sale;
        }

        /// <summary>A new sale made from the sale quote: its customer, terms and lines; the quote is its source.</summary>
        public ISAPISaleEvent GetSaleEvent(ISAPISaleQuote saleQuote)
        {
            var quote = (SaleQuote)saleQuote;
            var sale = new SaleEvent { SourceSaleQuoteId = quote.Id };
            EntityCopy.Properties(quote, sale, "EventId", "DateOccurred", "Status", "PaidToDateValue", "PaidToDateForeign", "DocumentActionPerformed", "AmountForeign", "AmountTotal", "EffectiveTaxTotal");
            foreach (var quoteLine in quote.Lines.Cast<SaleQuoteLineBase>())
            {
                AddLine(sale, quoteLine, "SaleQuote");
            }
            return sale;
        }

        public bool IsDuplicateSaleEvent(IDataSession ds, string eventId)
        {
            // A null or empty number is never reported as a duplicate, and no query runs for it.
            return !string.IsNullOrEmpty(eventId) && Table(ds).Any(e => e.EventId == eventId);
        }

        public string GetNextAvailableEventIdOrNull(IDataSession ds, List<string> eventIds)
        {
            // One query finds which candidates are already used. The first unused candidate in
            // list order is returned, or null when all are used or the list is empty. With 101,
            // 102 and 103 given and 101 and 103 taken, the result is 102.
            var used = new HashSet<string>(Table(ds).Where(e => eventIds.Contains(e.EventId)).Select(e => e.EventId));
            return eventIds.FirstOrDefault(id => !used.Contains(id));
        }

        public bool IsDuplicateEventId(IDataSession ds, string eventId, int excludeThisRecordId)
        {
            // The sale's own record is left out, so it does not clash with its own number.
            return !string.IsNullOrEmpty(eventId) && Table(ds).Any(e => e.EventId == eventId && e.RecordID != excludeThisRecordId);
        }

        public string IsDuplicateCustomerPo(IDataSession ds, int cardId, string customerPO, int excludeThisRecordId)
        {
            // An empty purchase order number returns null without a query.
            if (string.IsNullOrEmpty(customerPO))
            {
                return null;
            }
            // Returns the number of the first other sale for this customer with the same purchase
            // order, or null when there is none.
            return Table(ds).Where(e => e.CardId == cardId && e.ReferenceForCard == customerPO && e.RecordID != excludeThisRecordId)
                .Select(e => e.EventId).FirstOrDefault();
        }

        public Dictionary<int, int> GetSaleEventIdListBySourceSaleOrderIdList(IDataSession ds, List<int> saleOrderIdList)
        {
            // Grouping runs in memory after ToList, keeping the highest sale RecordID per order.
            // Order 5 with sales 20 and 31 maps 5 to 31, and orders with no sale are absent.
            return Table(ds).Where(e => e.SourceSaleOrderId != null && saleOrderIdList.Contains(e.SourceSaleOrderId.Value))
                .Select(e => new { Order = e.SourceSaleOrderId.Value, Sale = e.RecordID }).ToList()
                .GroupBy(p => p.Order).ToDictionary(g => g.Key, g => g.Max(p => p.Sale));
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // ToList loads all matches first, then each tracked sale is changed; an empty id list
            // changes nothing.
            foreach (var sale in Table(uow).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                sale.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public List<int> UpdateOnlinePaymentMethod(IUnitOfWork uow, DateTime cutoffDate, int onlinePaymentMethod)
        {
            var changed = new List<int>();
            // The date is strictly before the cutoff, and sales already on this method are
            // filtered out in the query. IsOpen is then checked on each loaded sale, so closed
            // ones stay as they are and are left out of the returned ids.
            foreach (var sale in Table(uow).Where(e => e.DateOccurred < cutoffDate && e.OnlinePaymentMethod != onlinePaymentMethod).ToList())
            {
                if (sale.IsOpen)
                {
                    sale.OnlinePaymentMethod = onlinePaymentMethod;
                    changed.Add(sale.RecordID);
                }
            }
            return changed;
        }

        public IEnumerable<ISaleEvent> GetSaleEventsByInvoiceNo(IUnitOfWork uow, string invoiceNo)
        {
            return Table(uow).Where(e => e.EventId == invoiceNo).ToList();
        }

        public IEnumerable<ISaleEvent> GetSaleEventsByReferenceForCard(IUnitOfWork uow, string cardReference)
        {
            return Table(uow).Where(e => e.ReferenceForCard == cardReference).ToList();
        }

        public bool IsSalesExistsByCustomer(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Any(e => e.CardId == cardId);
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(IUnitOfWork uow, int saleEventId)
        {
            var sale = Table(uow).FirstOrDefault(e => e.RecordID == saleEventId);
            // An unknown id gives an empty list rather than null, and the lines are copied into a
            // list.
            return sale == null ? Enumerable.Empty<ISAPISaleLineProjection>() : sale.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public int GetSalesByCustomerCount(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId)
        {
            // The count runs in a unit of work opened here and disposed when the block ends, not
            // in one the caller holds.
            using (var uow = companyFile.GetNewUnitOfWork(true))
            {
                return Table(uow).Count(e => e.CardId == cardId);
            }
        }

        public int GetSalesByCustomer(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId, int[] saleEventIds)
        {
            var ids = saleEventIds.ToList();
            using (var uow = companyFile.GetNewUnitOfWork(true))
            {
                // Ids given twice still count once, and ids belonging to another customer or to no
                // sale are not counted.
                return Table(uow).Count(e => e.CardId == cardId && ids.Contains(e.RecordID));
            }
        }

        /// <summary>
        /// Copies one order or quote line onto the sale and skips it when EntityCopy.Line returns
        /// null.
        /// </summary>
        private static void AddLine(SaleEvent sale, EntityBase sourceLine, string sourceKind)
        {
            var line = EntityCopy.Line<SaleEventLineBase>(sourceLine, sourceKind, "SaleEvent");
            if (line == null)
            {
                return;
            }
            if (sourceLine is IFinancialLineBase amounts)
            {
                // Financial source lines set the amount from their Amount value.
                line.AmountValue = amounts.Amount.Value;
            }
            // The unit price is read by reflection, so a source without a UnitPrice property, or
            // whose value is not a boxed decimal (such as a null decimal?), leaves UnitAmount as
            // copied.
            if (line is SaleEventItemLine saleItem && sourceLine.GetType().GetProperty("UnitPrice")?.GetValue(sourceLine) is decimal unitPrice)
            {
                saleItem.UnitAmount = unitPrice;
            }
            sale.Lines.Add(line);
        }

        private DateTime LastSettlementDate(IUnitOfWork uow, int saleEventId, int? excludedPaymentId)
        {
            // First throws InvalidOperationException when the sale does not exist, so callers must
            // pass an existing sale id.
            var sale = Table(uow).First(e => e.RecordID == saleEventId);
            // Only payment lines against this sale are read. A null excludedPaymentId leaves every
            // payment in.
            var dates = ((DbContext)uow).Set<ReceivePaymentToSaleEventLine>()
                .Where(l => l.SaleEventId == saleEventId && l.ReceivePaymentEventID != excludedPaymentId)
                .Select(l => l.ReceivePaymentEvent.DateOccurred).ToList();
            // A sale of day 3 with payments on days 5 and 9 gives day 9, excluding the day-9
            // payment gives day 5, and with no payments gives day 3.
            return dates.Count == 0 ? sale.DateOccurred : dates.Max();
        }
    }
}
