/*
 * Reads and updates bill payment events, whose lines pay either purchases or purchase orders.
 * Queries that return events load their lines through WithLines, while counts and existence checks
 * use the bare table or go straight to a line set of the data context. The update methods load the
 * matching events as tracked entities and change their fields in place, leaving the save to the
 * unit of work. New lines are created empty and not added to any set.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class PayBillEventRepository : BusinessEventRepositoryBase<PayBillEvent, ISAPIPayBillEvent>, IPayBillEventRepository
    {
        private static IQueryable<PayBillEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.PayBillEventLines);
        }

        public override ISAPIPayBillEvent GetItemById(IUnitOfWork uow, int id)
        {
            // An unknown id returns null.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // RememberLoadedValues runs only when an event was found.
            item?.RememberLoadedValues();
            return item;
        }

        public ISAPIPayBillToPurchaseEventLine GetNewPurchaseEventLine()
        {
            return new PayBillToPurchaseEventLine();
        }

        public IPayBillToPurchaseOrderLine GetNewPurchaseOrderLine()
        {
            return new PayBillToPurchaseOrderLine();
        }

        public bool HasAnyPaymentsForPurchase(IUnitOfWork uow, int purchaseEventId)
        {
            return ((HuxleyDataContext)uow).Set<PayBillToPurchaseEventLine>().Any(l => l.PurchaseEventId == purchaseEventId);
        }

        public System.DateTime? GetLastPaymentDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedPaymentId)
        {
            // The cast to DateTime? makes Max return null when no other payment exists. A null
            // excludedPaymentId leaves out nothing.
            return ((HuxleyDataContext)uow).Set<PayBillToPurchaseEventLine>()
                .Where(l => l.PurchaseEventId == purchaseEventId && l.PayBillEventID != excludedPaymentId)
                .Select(l => (System.DateTime?)l.PayBillEvent.DateOccurred)
                .Max();
        }

        public IEnumerable<ISAPIPayBillEvent> GetPaymentsForOrder(IUnitOfWork uow, int purchaseOrderId)
        {
            // OfType narrows the lines to purchase-order lines. An event matches if any of them is
            // for the order, and it comes back with all its lines.
            return WithLines(uow)
                .Where(e => e.PayBillEventLines.OfType<PayBillToPurchaseOrderLine>().Any(l => l.PurchaseOrderId == purchaseOrderId))
                .ToList();
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Each event whose reversal link points at the given event is loaded, tracked and
            // unlinked. The given event itself is not changed.
            foreach (var evt in Table(uow).Where(e => e.ReversalBusinessEventId == eventId).ToList())
            {
                evt.ReversalBusinessEventId = null;
            }
        }

        public int GetPayBillByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts events, not lines: an event with several lines on the job counts once.
            return Table(uow).Count(e => e.PayBillEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIPayBillEvent> GetPayBillByJobId(IUnitOfWork uow, int jobId)
        {
            return WithLines(uow).Where(e => e.PayBillEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public int GetPayBillByCategoryIdCount(IUnitOfWork uow, int categoryId)
        {
            return Table(uow).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPIPayBillEvent> GetPayBillByCategoryId(IUnitOfWork uow, int categoryId)
        {
            return WithLines(uow).Where(e => e.CategoryId == categoryId).ToList();
        }

        public bool IsDuplicatePayBillEvent(IUnitOfWork uow, string eventId, int? thisRecordId)
        {
            // With a null thisRecordId, every event with the number counts. Otherwise the record
            // being edited is left out, so saving it again under its own number is not a
            // duplicate.
            return Table(uow).Any(e => e.EventId == eventId && (thisRecordId == null || e.RecordID != thisRecordId.Value));
        }

        /// <summary>Another payment out of the same account (a bill payment or a spend money) carries the event's number.</summary>
        public bool IsDuplicateChequeExists(IUnitOfWork uow, ISAPIBaseTransferEvent evt)
        {
            // With no event or no number there is nothing to clash with.
            if (evt == null || string.IsNullOrEmpty(evt.EventId))
            {
                return false;
            }

            var number = evt.EventId;
            var accountId = evt.AccountId;
            var id = evt.Id;
            // Checks both bill payments and cash payment events, each time leaving out a record
            // with the event's own id. A match on account and number in either table gives true.
            return Table(uow).Any(e => e.RecordID != id && e.AccountId == accountId && e.EventId == number)
                || ((HuxleyDataContext)uow).Set<CashPaymentEvent>().Any(e => e.RecordID != id && e.AccountId == accountId && e.EventId == number);
        }

        public void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // Ids with no event are skipped, and every event found gets the same action.
            foreach (var evt in Table(uow).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber)
        {
            // An unknown id returns null and changes nothing. Otherwise the printed flag is set,
            // the cheque number becomes the EventId, and the paying account's id is returned.
            var evt = Table(uow).FirstOrDefault(e => e.RecordID == eventId);
            if (evt == null)
            {
                return null;
            }

            evt.ChequeAlreadyPrinted = true;
            evt.EventId = chequeNumber;
            return evt.AccountId;
        }
    }
}
