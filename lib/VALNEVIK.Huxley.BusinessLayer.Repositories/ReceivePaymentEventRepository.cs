/*
 * Reads and updates received-payment events and the lines that tie each payment to sale orders or
 * sales. WithLines eager-loads an event's lines, and the lookups that return whole events go
 * through it. The yes/no checks query the line sets or the event table directly, so no events are
 * loaded for them. The update methods only change entities the session tracks and never save, so
 * the changes reach the database when the session's changes are saved.
 */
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
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class ReceivePaymentEventRepository : BusinessEventRepositoryBase<ReceivePaymentEvent, ISAPIReceivePaymentEvent>, IReceivePaymentEventRepository
    {
        /// <summary>
        /// Every query that returns events with their lines starts here, so the caller gets loaded
        /// lines without a second query.
        /// </summary>
        private static IQueryable<ReceivePaymentEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.ReceivePaymentEventLines);
        }

        public override ISAPIReceivePaymentEvent GetItemById(IUnitOfWork uow, int id)
        {
            // FirstOrDefault yields null for an unknown id, and the null-conditional call below
            // then skips RememberLoadedValues, so only a found event runs it.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            item?.RememberLoadedValues();
            return item;
        }

        public bool HasAnyPaymentsForOrder(IUnitOfWork uow, int saleOrderId)
        {
            // The line table is queried on its own, which becomes a single existence check and
            // reads no payment event.
            return ((HuxleyDataContext)uow).Set<ReceivePaymentToSaleOrderLine>().Any(l => l.SaleOrderId == saleOrderId);
        }

        public bool HasAnyPaymentsForSale(IUnitOfWork uow, int saleEventId)
        {
            return ((HuxleyDataContext)uow).Set<ReceivePaymentToSaleEventLine>().Any(l => l.SaleEventId == saleEventId);
        }

        public IEnumerable<ISAPIReceivePaymentEvent> GetPaymentsForOrder(IUnitOfWork uow, int saleOrderId)
        {
            // OfType keeps only the sale-order lines of each payment, so a payment matches only
            // through a line for this order, never through its sale lines.
            return WithLines(uow)
                .Where(e => e.ReceivePaymentEventLines.OfType<ReceivePaymentToSaleOrderLine>().Any(l => l.SaleOrderId == saleOrderId))
                .ToList();
        }

        public ISAPIReceivePaymentEvent GetDuplicateItem(IReceivePaymentEvent item)
        {
            // The cast throws InvalidCastException unless the item also implements the
            // service-side interface the base class works with.
            return base.GetDuplicateItem((ISAPIReceivePaymentEvent)item);
        }

        public IReceivePaymentToSaleEventLine GetNewSaleEventLine()
        {
            return new ReceivePaymentToSaleEventLine();
        }

        public IReceivePaymentToSaleOrderLine GetNewSaleOrderLine()
        {
            return new ReceivePaymentToSaleOrderLine();
        }

        public bool HasSubTransactionLinkedToPaymentEvent(IDataSession ds, int eventId)
        {
            // The check covers every business event, not only payments, that names this event as
            // its connected event.
            return ((HuxleyDataContext)ds).Set<BusinessEvent>().Any(e => e.ConnectedBusinessEventId == eventId);
        }

        public void RemoveReversalReferenceToEvent(IDataSession ds, int eventId)
        {
            // ToList reads all matching events before the loop, so the loop changes loaded
            // entities rather than running over an open query.
            foreach (var evt in Table(ds).Where(e => e.ReversalBusinessEventId == eventId).ToList())
            {
                evt.ReversalBusinessEventId = null;
            }
        }

        public int GetReceivePaymentEventByCategoryIdCount(IDataSession ds, int categoryId)
        {
            return Table(ds).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPIReceivePaymentEvent> GetReceivePaymentEventByCategoryId(IDataSession ds, int categoryId)
        {
            return Table(ds).Where(e => e.CategoryId == categoryId).ToList();
        }

        public IEnumerable<IReceivePaymentEvent> GetPaymentsForSale(IDataSession ds, int saleEventId)
        {
            return WithLines(ds)
                .Where(e => e.ReceivePaymentEventLines.OfType<ReceivePaymentToSaleEventLine>().Any(l => l.SaleEventId == saleEventId))
                .ToList();
        }

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // The ids are copied to a list once, so eventIds is enumerated only once and Contains
            // can become an IN filter; an empty list matches no event.
            var ids = eventIds.ToList();
            foreach (var evt in Table(ds).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public bool UpdateReceiptAlreadyPrinted(IDataSession ds, int eventId, string receiptNumber)
        {
            // Returns false and changes nothing when no event has this record id.
            var evt = Table(ds).FirstOrDefault(e => e.RecordID == eventId);
            if (evt == null)
            {
                return false;
            }

            evt.ReceiptAlreadyPrinted = true;
            // The receipt number overwrites the event's own EventId as well as marking it printed.
            evt.EventId = receiptNumber;
            return true;
        }
    }
}
