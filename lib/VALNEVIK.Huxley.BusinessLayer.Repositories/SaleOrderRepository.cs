/*
 * Reads and writes SaleOrder records, and builds new unsaved orders from a template or a quote by
 * copying header properties and turning each source line into an order line. Insert and Update
 * first renumber the lines and fix each financial line's tax amount, then pass the order to the
 * base repository. The queries look orders up by event id, quote, back-order link, job, card and
 * status. Most of them use the unit of work or data session they are given, but the two open-order
 * counts open and dispose their own unit of work from the company file.
 */
using VALNEVIK.Huxley.API.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The SaleOrders of a company file, with their lines.
    /// </summary>
    public class SaleOrderRepository : RepositoryBase<SaleOrder, ISAPISaleOrder>, ISaleOrderRepository
    {
        /// <summary>
        /// Each GetNew method returns a new, unsaved line object of its concrete SaleOrder line
        /// type behind the matching interface.
        /// </summary>
        public ISaleOrderLine GetNewLine() => new SaleOrderLine();

        public ISaleOrderItemLine GetNewItemLine() => new SaleOrderItemLine();

        public ISaleOrderFreightLine GetNewFreightLine() => new SaleOrderFreightLine();

        public ISaleOrderSubTotalLine GetNewSubTotalLine() => new SaleOrderSubTotalLine();

        public ISaleOrderHeaderLine GetNewHeaderLine() => new SaleOrderHeaderLine();

        public ISaleOrderTimeBillingLine GetNewTimeBillingLine() => new SaleOrderTimeBillingLine();

        public ISaleOrderAdjustmentLine GetNewAdjustmentLine() => new SaleOrderAdjustmentLine();

        public ISaleOrderMiscellaneousLine GetNewMiscellaneousLine() => new SaleOrderMiscellaneousLine();

        public ISaleOrderProfessionalLine GetNewProfessionalLine() => new SaleOrderProfessionalLine();

        /// <summary>
        /// A new SaleOrder with the template's card, settings and lines, not saved yet; it remembers its template.
        /// </summary>
        public ISaleOrder GetNewItem(ISAPISaleOrderTemplate template)
        {
            // The cast throws InvalidCastException if the template is not a SaleOrderTemplate.
            var source = (SaleOrderTemplate)template;
            var order = new SaleOrder { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, order);
            foreach (var templateLine in source.Lines.Cast<SaleOrderLineTemplateBase>())
            {
                // Any template line that EntityCopy.Line maps to null is left out, so the order
                // can have fewer lines than the template.
                var line = EntityCopy.Line<SaleOrderLineBase>(templateLine, "Template", "");
                if (line != null)
                {
                    order.LineItems.Add(line);
                }
            }
            return order;
        }

        /// <summary>
        /// A new SaleOrder made from a quote: its card, settings and lines; it remembers the quote.
        /// </summary>
        public ISaleOrder GetSaleOrder(ISAPISaleQuote sourceQuote)
        {
            var quote = (SaleQuote)sourceQuote;
            var order = new SaleOrder { OriginatingQuoteId = quote.Id };
            // The names after the target appear to be properties kept out of the copy. The order
            // then starts without the quote's number, status, template link and paid-to-date
            // amounts, while the new object holds the quote's id in OriginatingQuoteId.
            EntityCopy.Properties(quote, order, "EventId", "SourceTemplateId", "Status", "PaidToDateValue", "PaidToDateForeign");
            foreach (var quoteLine in quote.Lines.Cast<SaleQuoteLineBase>())
            {
                var line = EntityCopy.Line<SaleOrderLineBase>(quoteLine, "SaleQuote", "SaleOrder");
                if (line != null)
                {
                    order.LineItems.Add(line);
                }
            }
            return order;
        }

        /// <summary>
        /// The SaleOrder with the most recent number (the highest record with one).
        /// </summary>
        public IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow)
        {
            // The record with the highest RecordID is chosen, not the highest number. For example,
            // record 5 with "SO-9" and record 7 with an empty EventId give "SO-9". The query
            // returns null when no record has a number.
            var eventId = Table(uow).Where(o => o.EventId != null && o.EventId != "").OrderByDescending(o => o.RecordID).Select(o => o.EventId).FirstOrDefault();
            return eventId == null ? null : EventIdentifier.From(eventId);
        }

        public IEnumerable<ISAPISaleOrder> GetOrdersByOriginatingQuoteId(IUnitOfWork uow, int quoteId)
        {
            // ToList runs the query at once, so the caller gets a finished list rather than a
            // deferred query.
            return Table(uow).Where(o => o.OriginatingQuoteId == quoteId).ToList();
        }

        public IEnumerable<ISAPISaleOrder> GetSaleOrdersByBackOrderSaleEventId(IUnitOfWork uow, int saleEventId)
        {
            return Table(uow).Where(o => o.BackOrderedEventId == saleEventId).ToList();
        }

        public IEnumerable<ISAPISaleOrder> GetSaleOrdersByJobId(IUnitOfWork uow, int jobId)
        {
            // An order matches only when one of its financial lines carries the job. Other line
            // kinds are not checked.
            return Table(uow).Where(o => o.LineItems.OfType<SaleOrderFinancialLine>().Any(l => l.JobId == jobId)).ToList();
        }

        public int GetSaleOrdersByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Uses the same filter as GetSaleOrdersByJobId but counts the rows in the query
            // instead of loading them.
            return Table(uow).Count(o => o.LineItems.OfType<SaleOrderFinancialLine>().Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(IUnitOfWork uow, int saleOrderId)
        {
            var order = Table(uow).FirstOrDefault(o => o.RecordID == saleOrderId);
            // An unknown id gives an empty sequence, not null.
            return order == null ? Enumerable.Empty<ISAPISaleLineProjection>() : order.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public void RemoveSaleOrderTemplateReferenceBySourceTemplateId(IUnitOfWork uow, int sourceTemplateId)
        {
            // The matching orders are loaded first and then changed one by one. After this no
            // loaded order keeps a link to that template.
            foreach (var order in Table(uow).Where(o => o.SourceTemplateId == sourceTemplateId).ToList())
            {
                order.SourceTemplateId = null;
            }
        }

        public bool IsDuplicateEventId(IDataSession ds, string eventId, int excludeThisRecordId)
        {
            // A null or empty eventId never counts as a duplicate. The record being edited is
            // skipped, so order 12 holding "SO-3" is not a duplicate of itself when 12 is passed
            // as excludeThisRecordId.
            return !string.IsNullOrEmpty(eventId) && Table(ds).Any(o => o.EventId == eventId && o.RecordID != excludeThisRecordId);
        }

        public string GetDuplicateItemByCustomerPO(IDataSession ds, int cardId, string customerPO, int? excludeThisRecordId = null)
        {
            if (string.IsNullOrEmpty(customerPO))
            {
                return null;
            }
            // A null exclusion becomes 0, so the query compares every record whose RecordID is not
            // 0.
            var exclude = excludeThisRecordId.GetValueOrDefault();
            return Table(ds).Where(o => o.CardId == cardId && o.ReferenceForCard == customerPO && o.RecordID != exclude)
                .Select(o => o.EventId).FirstOrDefault();
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // Copying the ids to a list once lets Contains run against a fixed set inside the
            // query.
            var ids = eventIds.ToList();
            foreach (var order in Table(uow).Where(o => ids.Contains(o.RecordID)).ToList())
            {
                order.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public override void Insert(IUnitOfWork uow, ISAPISaleOrder item)
        {
            // The lines are numbered and their tax fixed before the base insert, so these values
            // are stored with the order.
            PrepareLines((SaleOrder)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPISaleOrder item)
        {
            PrepareLines((SaleOrder)item);
            base.Update(uow, item);
        }

        /// <summary>
        /// Numbers the lines in their order and keeps the tax each line carries.
        /// </summary>
        private static void PrepareLines(SaleOrder order)
        {
            // Lines are numbered from 0 in list order, so three lines get 0, 1 and 2. Each cast
            // throws if a line is not a SaleOrderLineBase.
            var lines = order.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = (SaleOrderLineBase)lines[i];
                line.LineOrder = i;
                if (line is SaleOrderFinancialLine financial)
                {
                    // Only financial lines carry tax: TaxAmount is overwritten with EffectiveTax,
                    // and other line kinds keep what they had.
                    financial.TaxAmount = financial.EffectiveTax;
                }
            }
        }

        /// <summary>
        /// True when an order with the status has been paid on (a customer deposit).
        /// </summary>
        public bool IsConvertedToInvoice(VALNEVIK.Huxley.API.Core.IDataSession ds, IEnumerable<int> saleOrderIds)
        {
            var ids = saleOrderIds.ToList();
            // Returns true when any listed order has a BackOrderedEventId. Ids with no record are
            // ignored, and an empty list gives false.
            return Table(ds).Any(o => ids.Contains(o.RecordID) && o.BackOrderedEventId != null);
        }

        public int GetNumberOfOpenSaleOrders(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId)
        {
            using (var uow = companyFile.GetNewUnitOfWork(true))
            {
                // An order counts as open here while BackOrderedEventId is null. The unit of work
                // is disposed once the count is made.
                return Table(uow).Count(o => o.CardId == cardId && o.BackOrderedEventId == null);
            }
        }

        public int GetNumberOfOpenSaleOrders(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId, int[] saleOrderIds)
        {
            var ids = saleOrderIds.ToList();
            using (var uow = companyFile.GetNewUnitOfWork(true))
            {
                // Same rule as the overload above, but it counts only the orders among the given
                // ids.
                return Table(uow).Count(o => o.CardId == cardId && o.BackOrderedEventId == null && ids.Contains(o.RecordID));
            }
        }

        public bool HasOrdersWithPayments(IUnitOfWork uow, SaleOrderStatus status)
        {
            var value = (int)status;
            // Status is filtered in the query as an int. AsEnumerable then loads every order with
            // that status and tests PaidToDateValue in memory.
            return Table(uow).Where(o => o.Status == value).AsEnumerable().Any(o => o.PaidToDateValue != 0);
        }
    }
}
