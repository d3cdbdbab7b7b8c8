/*
 * Reads settlements of purchase returns, where each settlement's lines point at a purchase event
 * or a purchase order. Methods that return whole events use WithLines so the lines are loaded with
 * them. Counts and existence checks use the bare table, because they only test the lines inside
 * the query. Lookups cover purchase, purchase order, reversal parent, job, category and duplicate
 * event id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class SettlePurchaseReturnEventRepository : BusinessEventRepositoryBase<SettlePurchaseReturnEvent, ISAPISettlePurchaseReturnEvent>, ISettlePurchaseReturnEventRepository
    {
        /// <summary>
        /// Include loads each event's lines together with the event in the same query.
        /// </summary>
        private static IQueryable<SettlePurchaseReturnEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.SettlePurchaseReturnEventLines);
        }

        public override ISAPISettlePurchaseReturnEvent GetItemById(IUnitOfWork uow, int id)
        {
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // MarkLoaded runs only when a record was found, and a missing id returns null.
            item?.MarkLoaded();
            return item;
        }

        public DateTime? GetLastSettlementDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId)
        {
            // Finds settlements with a line pointing at the purchase, skipping excludedEventId
            // when one is given. Only their dates are read, and the maximum is taken in memory.
            var dates = Table(uow)
                .Where(e => e.SettlePurchaseReturnEventLines.OfType<SettlePurchaseReturnToPurchaseEventLine>().Any(l => l.PurchaseEventId == purchaseEventId)
                            && (excludedEventId == null || e.RecordID != excludedEventId.Value))
                .Select(e => e.DateOccurred)
                .ToList();
            // Gives null when there is no such settlement. Dates of 3 May and 10 May give 10 May.
            return dates.Count == 0 ? (DateTime?)null : dates.Max();
        }

        public bool HasAnyReturnsAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId)
        {
            // True when the purchase is named on the event itself or on any of its purchase-event
            // lines.
            return Table(uow).Any(e => e.PurchaseEventId == purchaseEventId
                                       || e.SettlePurchaseReturnEventLines.OfType<SettlePurchaseReturnToPurchaseEventLine>().Any(l => l.PurchaseEventId == purchaseEventId));
        }

        public IEnumerable<ISAPISettlePurchaseReturnEvent> GetReturnsAllocatedForPurchaseOrder(IUnitOfWork uow, int purchaseOrderId)
        {
            // Only purchase-order lines are tested here. Matching events come back with all their
            // lines.
            return WithLines(uow)
                .Where(e => e.SettlePurchaseReturnEventLines.OfType<SettlePurchaseReturnToPurchaseOrderLine>().Any(l => l.PurchaseOrderId == purchaseOrderId))
                .ToList();
        }

        public IEnumerable<ISettlePurchaseReturnEvent> GetSettlePurchaseReturnByReversalParent(IDataSession ds, int eventId)
        {
            return Table(ds).Where(e => e.ReversalBusinessEventId == eventId).ToList();
        }

        public int GetSettlePurchaseReturnByJobIdCount(IDataSession ds, int jobId)
        {
            // A line of any kind counts here, not only purchase-event lines.
            return Table(ds).Count(e => e.SettlePurchaseReturnEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPISettlePurchaseReturnEvent> GetSettlePurchaseReturnByJobId(IDataSession ds, int jobId)
        {
            return WithLines(ds).Where(e => e.SettlePurchaseReturnEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public int GetSettlePurchaseReturnByCategoryIdCount(IDataSession ds, int categoryId)
        {
            return Table(ds).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPISettlePurchaseReturnEvent> GetSettlePurchaseReturnByCategoryId(IDataSession ds, int categoryId)
        {
            // Returns the same events that GetSettlePurchaseReturnByCategoryIdCount counts, but
            // with their lines loaded.
            return WithLines(ds).Where(e => e.CategoryId == categoryId).ToList();
        }

        public ISettlePurchaseReturnToPurchaseEventLine GetNewEventLine()
        {
            return new SettlePurchaseReturnToPurchaseEventLine();
        }

        public ISettlePurchaseReturnToPurchaseOrderLine GetNewOrderLine()
        {
            return new SettlePurchaseReturnToPurchaseOrderLine();
        }

        public bool IsDuplicateSettlePurchaseReturnEvent(IDataSession ds, string eventId, int? thisRecordId)
        {
            // A null thisRecordId compares against every record. Otherwise that record is left
            // out, so an event is not its own duplicate.
            return Table(ds).Any(e => e.EventId == eventId && (thisRecordId == null || e.RecordID != thisRecordId.Value));
        }
    }
}
