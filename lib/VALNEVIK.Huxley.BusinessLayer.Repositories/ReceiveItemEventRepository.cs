/*
 * Reads and updates item receipts tied to purchase orders, jobs and reversals. A receipt is found
 * by its source order, taking the newest when there are several. The ByOrderId checks share that
 * lookup and treat 0 as no receipt. A reversal is a receipt whose ReversedReceiveItemEventId names
 * another receipt, and one method clears those links. Line queries total the received units per
 * order item line and unlink lines from order lines.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Receipts of items, read with their lines. A reversal names the receipt it reverses (ReversedReceiveItemEventId).
    /// </summary>
    public class ReceiveItemEventRepository : BusinessEventRepositoryBase<ReceiveItemEvent, ISAPIReceiveItemEvent>, IReceiveItemEventRepository
    {
        public IReceiveItemEventLine GetNewLine()
        {
            return new ReceiveItemEventLine();
        }

        public ISAPIReceiveItemEvent GetItemByOrderId(IUnitOfWork uow, int orderId)
        {
            // Highest RecordID first, so the newest receipt for the order is returned, or null
            // when there is none.
            var item = Table(uow).Where(e => e.SourcePurchaseOrderId == orderId).OrderByDescending(e => e.RecordID).FirstOrDefault();
            item?.MarkLoaded();
            return item;
        }

        public int GetReceiveItemIdByOrderId(IUnitOfWork uow, int orderId)
        {
            // 0 when the order has no receipt, since RecordID is a plain int.
            return Table(uow).Where(e => e.SourcePurchaseOrderId == orderId).OrderByDescending(e => e.RecordID).Select(e => e.RecordID).FirstOrDefault();
        }

        public int? GetReversalReceiveItemIdByReceiveItemId(IUnitOfWork uow, int receiveItemId)
        {
            // The cast to int? makes a receipt without a reversal give null rather than 0.
            return Table(uow).Where(e => e.ReversedReceiveItemEventId == receiveItemId).Select(e => (int?)e.RecordID).FirstOrDefault();
        }

        /// <summary>SQLite sums no decimals: the lines' counts are read and added here.</summary>
        public decimal? GetReceiveItemEventLineUnitCount(IUnitOfWork uow, int purchaseOrderItemLineId)
        {
            var counts = ((DataAccessLayer.HuxleyDataContext)uow).GetTable<ReceiveItemEventLine>()
                .Where(l => l.PurchaseOrderItemLineId == purchaseOrderItemLineId)
                .Select(l => l.UnitCount).ToList();
            // Null when no line points at the order line; null counts add 0. Example: counts 2,
            // null and 3.5 give 5.5.
            return counts.Count == 0 ? (decimal?)null : counts.Sum(c => c ?? 0m);
        }

        public void SetReceiveItemEventToNonEditable(IUnitOfWork uow, int receiveEventId)
        {
            var item = Table(uow).FirstOrDefault(e => e.RecordID == receiveEventId);
            if (item != null)
            {
                // A receipt id that matches nothing is ignored.
                item.IsFinanciallyEditable = false;
            }
        }

        public void UnlinkReceiveItemEventLineToPurchaseOrderItemLine(IUnitOfWork uow, int receiveItemId)
        {
            foreach (var line in ((DataAccessLayer.HuxleyDataContext)uow).GetTable<ReceiveItemEventLine>().Where(l => l.ReceiveItemEventId == receiveItemId).ToList())
            {
                line.PurchaseOrderItemLineId = null;
            }
            // Changes are submitted only on a unit of work that is not read-only.
            if (!uow.ReadOnly)
            {
                uow.SubmitChanges();
            }
        }

        public bool IsReceiveItemHasReversalByReceiveItemId(IUnitOfWork uow, int receiveItemId)
        {
            return Table(uow).Any(e => e.ReversedReceiveItemEventId == receiveItemId);
        }

        public bool IsReceiveItemHasReversalByOrderId(IUnitOfWork uow, int orderId)
        {
            var receiveItemId = GetReceiveItemIdByOrderId(uow, orderId);
            // A 0 from the lookup means no receipt, so the answer is false without a second query.
            return receiveItemId != 0 && IsReceiveItemHasReversalByReceiveItemId(uow, receiveItemId);
        }

        public bool IsReceiveItemReversalByReceiveItemId(IUnitOfWork uow, int receiveItemId)
        {
            // True when this receipt is itself a reversal of another receipt.
            return Table(uow).Any(e => e.RecordID == receiveItemId && e.ReversedReceiveItemEventId != null);
        }

        public bool IsReceiveItemReversalByOrderId(IUnitOfWork uow, int orderId)
        {
            var receiveItemId = GetReceiveItemIdByOrderId(uow, orderId);
            return receiveItemId != 0 && IsReceiveItemReversalByReceiveItemId(uow, receiveItemId);
        }

        public int GetEventByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts receipts with at least one line on the job.
            return Table(uow).Count(e => e.ReceiveItemEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIReceiveItemEvent> GetEventByJobId(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Where(e => e.ReceiveItemEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Every reversal that names the receipt loses that link; nothing is submitted here.
            foreach (var reversal in Table(uow).Where(e => e.ReversedReceiveItemEventId == eventId).ToList())
            {
                reversal.ReversedReceiveItemEventId = null;
            }
        }
    }
}
