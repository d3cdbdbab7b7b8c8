/*
 * Reads and updates refund payment events, whose lines allocate the refund to sale events. Reads
 * that return events include their lines through WithLines, while counts and existence checks use
 * the bare table or the line set. The update methods change tracked events in place for the unit
 * of work to save.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class PayRefundEventRepository : BusinessEventRepositoryBase<PayRefundEvent, ISAPIPayRefundEvent>, IPayRefundEventRepository
    {
        private static IQueryable<PayRefundEvent> WithLines(IDataSession ds)
        {
            return Table(ds).Include(e => e.PayRefundEventLines);
        }

        public override ISAPIPayRefundEvent GetItemById(IUnitOfWork uow, int id)
        {
            // An unknown id returns null.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // MarkLoaded runs only when an event was found.
            item?.MarkLoaded();
            return item;
        }

        public IPayRefundForSaleEventLine GetNewLine()
        {
            return new PayRefundForSaleEventLine();
        }

        public bool HasAnyRefundAllocatedForSale(IUnitOfWork uow, int saleEventId)
        {
            // Looks at the allocation lines directly, so the answer is true as soon as any refund
            // has a line for the sale.
            return ((HuxleyDataContext)uow).Set<PayRefundForSaleEventLine>().Any(l => l.SaleEventId == saleEventId);
        }

        public IEnumerable<IPayRefundEvent> GetRefundsBySaleEventId(IUnitOfWork uow, int saleEventId)
        {
            return WithLines(uow).Where(e => e.PayRefundEventLines.Any(l => l.SaleEventId == saleEventId)).ToList();
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // An event that points at the given event by either link has both links cleared, even
            // if only one of them matched.
            foreach (var evt in Table(uow).Where(e => e.ReversedPayRefundEventId == eventId || e.ReversalBusinessEventId == eventId).ToList())
            {
                evt.ReversedPayRefundEventId = null;
                evt.ReversalBusinessEventId = null;
            }
        }

        public int GetPayRefundByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts events, not lines: an event with several lines on the job counts once.
            return Table(uow).Count(e => e.PayRefundEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIPayRefundEvent> GetPayRefundByJobId(IUnitOfWork uow, int jobId)
        {
            return WithLines(uow).Where(e => e.PayRefundEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public int GetPayRefundByCategoryIdCount(IUnitOfWork uow, int categoryId)
        {
            return Table(uow).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPIPayRefundEvent> GetPayRefundByCategoryId(IUnitOfWork uow, int categoryId)
        {
            return WithLines(uow).Where(e => e.CategoryId == categoryId).ToList();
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

        /// <summary>Marks the refund's cheque printed under the number; only a refund out of an account is printed.</summary>
        public int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber)
        {
            // An event with no account is treated like an unknown id: null is returned and nothing
            // changes. So whenever a change is made, the returned account id is never null.
            var evt = Table(uow).FirstOrDefault(e => e.RecordID == eventId && e.AccountId != null);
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
