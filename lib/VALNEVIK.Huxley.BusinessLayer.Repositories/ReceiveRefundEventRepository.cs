/*
 * Reads and updates received-refund events and their lines against purchases and jobs. Reads that
 * return whole events load the lines through WithLines, while the counts and checks query the
 * tables without loading them. RemoveReversalReferenceToEvent only edits tracked entities, and
 * nothing in the class saves.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class ReceiveRefundEventRepository : BusinessEventRepositoryBase<ReceiveRefundEvent, ISAPIReceiveRefundEvent>, IReceiveRefundEventRepository
    {
        private static IQueryable<ReceiveRefundEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.ReceiveRefundEventLines);
        }

        public override ISAPIReceiveRefundEvent GetItemById(IUnitOfWork uow, int id)
        {
            // MarkLoaded runs only when a row is found; an unknown id returns null.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            item?.MarkLoaded();
            return item;
        }

        public bool HasAnyRefundAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId)
        {
            return ((HuxleyDataContext)uow).Set<ReceiveRefundForPurchaseEventLine>().Any(l => l.PurchaseEventId == purchaseEventId);
        }

        public System.DateTime? GetLastRefundDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId)
        {
            // The cast to DateTime? lets Max return null when no line matches, where a plain
            // DateTime Max would throw on an empty set. With refunds on days 4 and 9 for the
            // purchase and the day-9 refund as excludedEventId, the result is day 4. With no
            // exclusion the result is day 9.
            return ((HuxleyDataContext)uow).Set<ReceiveRefundForPurchaseEventLine>()
                .Where(l => l.PurchaseEventId == purchaseEventId && l.ReceiveRefundEventID != excludedEventId)
                .Select(l => (System.DateTime?)l.ReceiveRefundEvent.DateOccurred)
                .Max();
        }

        public IReceiveRefundForPurchaseEventLine GetNewLine()
        {
            return new ReceiveRefundForPurchaseEventLine();
        }

        public bool IsDuplicateReceiveRefundEvent(IDataSession ds, string eventId, int? thisRecordId)
        {
            // A null thisRecordId counts every event with that number, as for a record not yet
            // saved. A record id leaves that record out, so an event never clashes with its own
            // number.
            return Table(ds).Any(e => e.EventId == eventId && (thisRecordId == null || e.RecordID != thisRecordId.Value));
        }

        public void RemoveReversalReferenceToEvent(IDataSession ds, int eventId)
        {
            // An event that matches through only one of the two fields still has both cleared.
            foreach (var evt in Table(ds).Where(e => e.ReversedReceiveRefundEventId == eventId || e.ReversalBusinessEventId == eventId).ToList())
            {
                evt.ReversedReceiveRefundEventId = null;
                evt.ReversalBusinessEventId = null;
            }
        }

        public int GetReceiveRefundByJobIdCount(IDataSession ds, int jobId)
        {
            // Only counted, so the lines are filtered in the query and not loaded.
            return Table(ds).Count(e => e.ReceiveRefundEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIReceiveRefundEvent> GetReceiveRefundByJobId(IDataSession ds, int jobId)
        {
            // Same filter as the count above, but through WithLines, so each returned refund comes
            // with all its lines, not only the job's.
            return WithLines(ds).Where(e => e.ReceiveRefundEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public int GetReceiveRefundByCategoryIdCount(IDataSession ds, int categoryId)
        {
            return Table(ds).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPIReceiveRefundEvent> GetReceiveRefundByCategoryId(IDataSession ds, int categoryId)
        {
            return WithLines(ds).Where(e => e.CategoryId == categoryId).ToList();
        }
    }
}
