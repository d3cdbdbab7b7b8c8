/*
 * Declares the inventory adjustment repository contract, adding a line factory, a lookup of
 * adjustments by job id and the removal of reversal references to an event, both through a data
 * session.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IInventoryAdjustmentEventRepository : IRepository<ISAPIInventoryAdjustmentEvent>
    {
        ISAPIInventoryAdjustmentEventLine GetNewLine();

        IEnumerable<ISAPIInventoryAdjustmentEvent> GetInventoryAdjustmentByJobId(IDataSession ds, int jobId);

        /// <summary>Adjustments that reversed the event no longer name it.</summary>
        void RemoveReversalReferenceToEvent(IDataSession ds, int eventId);
    }
}
