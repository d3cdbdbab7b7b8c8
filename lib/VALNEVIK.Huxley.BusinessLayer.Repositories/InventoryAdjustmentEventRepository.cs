/*
 * Finds inventory adjustments by job, makes new adjustment lines, and clears the reversal link
 * that adjustments hold to a given event.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Inventory adjustments, read with their lines.
    /// </summary>
    public class InventoryAdjustmentEventRepository : BusinessEventRepositoryBase<InventoryAdjustmentEvent, ISAPIInventoryAdjustmentEvent>, IInventoryAdjustmentEventRepository
    {
        public ISAPIInventoryAdjustmentEventLine GetNewLine()
        {
            return new InventoryAdjustmentEventLine();
        }

        public IEnumerable<ISAPIInventoryAdjustmentEvent> GetInventoryAdjustmentByJobId(IDataSession ds, int jobId)
        {
            // Adjustments with at least one line on the job.
            return Table(ds).Where(e => e.InventoryAdjustmentEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        /// <summary>
        /// Only the tracked entities change here; nothing is submitted, so the caller must save for
        /// the cleared links to reach the file.
        /// </summary>
        public void RemoveReversalReferenceToEvent(IDataSession ds, int eventId)
        {
            // The query is materialised before any adjustment is changed.
            foreach (var reversal in Table(ds).Where(e => e.ReversedInventoryAdjustmentEventId == eventId).ToList())
            {
                reversal.ReversedInventoryAdjustmentEventId = null;
            }
        }
    }
}
