/*
 * Creates, queries and saves purchase orders. Every GetNewItem that starts from another document
 * goes through Copy, which copies the source's properties, passing the names in NotCopied, and
 * turns each source line into an order line. Each overload then records where the order came from
 * or clears the card. Queries find orders by card, job, originating quote, template or the
 * purchase that back-ordered them, and several methods change fields on the orders they load.
 * Insert and Update run PrepareLines first, so each line is saved with its position and its tax
 * amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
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

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PurchaseOrders of a company file, with their lines.
    /// </summary>
    public class PurchaseOrderRepository : RepositoryBase<PurchaseOrder, ISAPIPurchaseOrder>, IPurchaseOrderRepository
    {
        /// <summary>
        /// These property names go to EntityCopy.Properties on every Copy; the template and
        /// purchase quote overloads set SourceTemplateId and OriginatingQuoteId themselves after
        /// the copy.
        /// </summary>
        private static readonly string[] NotCopied = { "EventId", "SourceTemplateId", "Status", "PaidToDateValue", "PaidToDateForeign", "BackOrderedEventId", "OriginatingQuoteId", "DocumentActionPerformed" };

        public IPurchaseOrderLine GetNewLine() => new PurchaseOrderLine();

        public int GetPurchaseOrdersByCardCount(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Count(o => o.CardId == cardId);
        }

        public IPurchaseOrderItemLine GetNewItemLine() => new PurchaseOrderItemLine();

        /// <summary>
        /// Financial lines are handed out as PurchaseOrderLine, the same type GetNewLine returns.
        /// </summary>
        public IPurchaseOrderFinancialLine GetNewFinancialLine() => new PurchaseOrderLine();

        public IPurchaseOrderFreightLine GetNewFreightLine() => new PurchaseOrderFreightLine();

        public IPurchaseOrderSubTotalLine GetNewSubTotalLine() => new PurchaseOrderSubTotalLine();

        public IPurchaseOrderHeaderLine GetNewHeaderLine() => new PurchaseOrderHeaderLine();

        public IPurchaseOrderAdjustmentLine GetNewAdjustmentLine() => new PurchaseOrderAdjustmentLine();

        public IPurchaseOrderMiscellaneousLine GetNewMiscellaneousLine() => new PurchaseOrderMiscellaneousLine();

        public IPurchaseOrderProfessionalLine GetNewProfessionalLine() => new PurchaseOrderProfessionalLine();

        /// <summary>
        /// A new PurchaseOrder with the template's card, settings and lines, not saved yet; it remembers its template.
        /// </summary>
        public ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseOrderTemplate template)
        {
            // SourceTemplateId is set after Copy, so the new order keeps its link to this
            // template.
            var order = Copy(template, template.Lines.Cast<object>(), "Template", "");
            order.SourceTemplateId = template.Id;
            return order;
        }

        public ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseQuote quote)
        {
            var order = Copy(quote, quote.Lines.Cast<object>(), "PurchaseQuote", "PurchaseOrder");
            // The quote's id is recorded after the copy; GetOrdersByOriginatingQuoteId and
            // GetOriginatingQuoteId read it back.
            order.OriginatingQuoteId = quote.Id;
            return order;
        }

        /// <summary>A new PurchaseOrder with the sale quote's lines (the card is a supplier's, chosen later).</summary>
        public ISAPIPurchaseOrder GetNewItem(ISAPISaleQuote quote)
        {
            var order = Copy(quote, quote.Lines.Cast<object>(), "SaleQuote", "PurchaseOrder");
            // Clearing CardId after Copy drops whatever card the copy brought over from the sale
            // quote.
            order.CardId = null;
            return order;
        }

        /// <summary>A new PurchaseOrder with the sale order's lines (the card is a supplier's, chosen later).</summary>
        public ISAPIPurchaseOrder GetNewItem(ISAPISaleOrder saleOrder)
        {
            var order = Copy(saleOrder, saleOrder.Lines.Cast<object>(), "SaleOrder", "PurchaseOrder");
            order.CardId = null;
            return order;
        }

        /// <summary>A new PurchaseOrder to the item's supplier (lines are added by the caller).</summary>
        public ISAPIPurchaseOrder GetNewItem(ISAPIItem item)
        {
            // With no purchased-item details the card is null; the date is today's with no time
            // part.
            return new PurchaseOrder { CardId = ((Item)item).PurchasedItem?.SupplierId, DateOccurred = DateTime.Today };
        }

        /// <summary>A new PurchaseOrder with the order's card, settings and lines.</summary>
        public ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseOrder source)
        {
            return Copy(source, source.Lines.Cast<object>(), "PurchaseOrder", "PurchaseOrder");
        }

        private static PurchaseOrder Copy(object source, IEnumerable<object> lines, string sourceKind, string targetKind)
        {
            var order = new PurchaseOrder();
            EntityCopy.Properties(source, order, NotCopied);
            foreach (var sourceLine in lines)
            {
                var line = EntityCopy.Line<PurchaseOrderLineBase>(sourceLine, sourceKind, targetKind, "PurchaseOrderId");
                // Only financial lines carry a stored tax transaction; other line kinds pass
                // through unchanged.
                if (line is PurchaseOrderFinancialLine financial)
                {
                    // The line gets a copy of the tax transaction, not the one the copied line is stored with.
                    financial.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(financial.StoredTaxTransaction, false);
                }
                // A null line from the copy is skipped rather than added.
                if (line != null)
                {
                    order.LineItems.Add(line);
                }
            }
            return order;
        }

        public bool IsConvertedToBill(IDataSession ds, IEnumerable<int> purchaseOrderIds)
        {
            var ids = purchaseOrderIds.ToList();
            // True when at least one of the given orders has a BackOrderedEventId, and false for
            // an empty id list. The ids are listed first so Contains runs against a list inside
            // the query.
            return Table(ds).Any(o => ids.Contains(o.RecordID) && o.BackOrderedEventId != null);
        }

        public IEnumerable<ISAPIPurchaseOrder> GetOrdersByOriginatingQuoteId(IUnitOfWork uow, int quoteId)
        {
            return Table(uow).Where(o => o.OriginatingQuoteId == quoteId).ToList();
        }

        public int? GetOriginatingQuoteId(IUnitOfWork uow, int purchaseOrderId)
        {
            // OriginatingQuoteId is nullable, so a missing order and an order without a quote both
            // give null.
            return Table(uow).Where(o => o.RecordID == purchaseOrderId).Select(o => o.OriginatingQuoteId).FirstOrDefault();
        }

        public ISAPIPurchaseOrder GetPurchaseOrdersByBackOrderPurchaseEventId(IUnitOfWork uow, int purchaseEventId)
        {
            return Table(uow).FirstOrDefault(o => o.BackOrderedEventId == purchaseEventId);
        }

        /// <summary>Whether the order back-ordered by the purchase has item lines.</summary>
        public bool IsPurchaseOrderItemLayout(IUnitOfWork uow, int purchaseEventId)
        {
            var order = (PurchaseOrder)GetPurchaseOrdersByBackOrderPurchaseEventId(uow, purchaseEventId);
            // False when no order names the purchase as its back-order; only item lines count.
            return order != null && order.LineItems.OfType<PurchaseOrderItemLine>().Any();
        }

        /// <summary>The order's status as stored (a PurchaseOrderStatus), 0 when there is no such order.</summary>
        public int GetPurchaseStatus(IUnitOfWork uow, int orderId)
        {
            return Table(uow).Where(o => o.RecordID == orderId).Select(o => o.Status).FirstOrDefault();
        }

        public decimal GetPurchaseOrderItemLineUnitCount(IUnitOfWork uow, int purchaseOrderItemLineId)
        {
            // A missing line and a line with no UnitCount both give 0.
            return ((HuxleyDataContext)uow).GetTable<PurchaseOrderItemLine>().Where(l => l.RecordID == purchaseOrderItemLineId).Select(l => l.UnitCount).FirstOrDefault() ?? 0m;
        }

        public void RemovePurchaseOrderTemplateReferenceBySourceTemplateId(IUnitOfWork uow, int sourceTemplateId)
        {
            // Each order that points at the template has its link cleared; nothing is submitted
            // here.
            foreach (var order in Table(uow).Where(o => o.SourceTemplateId == sourceTemplateId).ToList())
            {
                order.SourceTemplateId = null;
            }
        }

        public IEnumerable<ISAPIPurchaseOrder> GetPurchaseOrdersByJobId(IUnitOfWork uow, int jobId)
        {
            // Matches orders with at least one financial line on the job; the count method below
            // uses the same test.
            return Table(uow).Where(o => o.LineItems.OfType<PurchaseOrderFinancialLine>().Any(l => l.JobId == jobId)).ToList();
        }

        public int GetPurchaseOrdersByJobIdCount(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Count(o => o.LineItems.OfType<PurchaseOrderFinancialLine>().Any(l => l.JobId == jobId));
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // Ids that match no order are ignored; the action is set on the loaded orders and
            // nothing is submitted here.
            foreach (var order in Table(uow).Where(o => ids.Contains(o.RecordID)).ToList())
            {
                order.DocumentActionPerformed = documentActionPerformed;
            }
        }

        /// <summary>Sets whether each order's payments are reported (the taxable payments report).</summary>
        public void UpdateReportableStatus(IUnitOfWork uow, IEnumerable<IReportablePaymentDTO> reportablePayments)
        {
            foreach (var payment in reportablePayments)
            {
                // One lookup per payment; payments whose BusinessEventId matches no order are
                // skipped.
                var order = Table(uow).FirstOrDefault(o => o.RecordID == payment.BusinessEventId);
                if (order != null)
                {
                    order.TaxablePaymentsReporting = payment.IsReportable;
                }
            }
        }

        public override void Insert(IUnitOfWork uow, ISAPIPurchaseOrder item)
        {
            // Lines are prepared before the base insert so their position and tax are stored with
            // them.
            PrepareLines((PurchaseOrder)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPIPurchaseOrder item)
        {
            PrepareLines((PurchaseOrder)item);
            base.Update(uow, item);
        }

        /// <summary>
        /// Numbers the lines in their order and keeps the tax each line carries.
        /// </summary>
        private static void PrepareLines(PurchaseOrder order)
        {
            var lines = order.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = (PurchaseOrderLineBase)lines[i];
                // Positions run from 0 in the order of Lines.
                line.LineOrder = i;
                if (line is PurchaseOrderFinancialLine financial)
                {
                    // TaxAmount is overwritten with EffectiveTax on every save, so the stored
                    // value follows the line's effective tax.
                    financial.TaxAmount = financial.EffectiveTax;
                }
            }
        }
    }
}
