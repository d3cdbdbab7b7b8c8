/*
 * Reads build item events with loaded values remembered, and finds the events whose lines name a
 * job. It also builds blank lines and clears reversal links that point at an event. The read
 * passes through BusinessEventRepositoryBase, which marks the event loaded, and then records its
 * loaded values.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Auto-builds, read with their lines.
    /// </summary>
    public class BuildItemEventRepository : BusinessEventRepositoryBase<BuildItemEvent, ISAPIBuildItemEvent>, IBuildItemEventRepository
    {
        public override ISAPIBuildItemEvent GetItemById(IUnitOfWork uow, int id)
        {
            // The base call marks the event loaded; the cast assumes the table yields
            // BuildItemEvent.
            var item = (BuildItemEvent)base.GetItemById(uow, id);
            // The null-conditional call skips a missing id, so the method returns null rather than
            // throwing.
            item?.RememberLoadedValues();
            return item;
        }

        public ISAPIBuildItemEventLine GetNewLine()
        {
            return new BuildItemEventLine();
        }

        public int GetEventByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts events, not lines: an event with three lines on the job counts once.
            return Table(uow).Count(e => e.BuildItemEventLines.Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPIBuildItemEvent> GetEventByJobId(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Where(e => e.BuildItemEventLines.Any(l => l.JobId == jobId)).ToList();
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Reversals of the event lose their link, so the event can be removed; the change is
            // saved with the unit of work.
            foreach (var reversal in Table(uow).Where(e => e.ReversedBuildItemEventId == eventId).ToList())
            {
                reversal.ReversedBuildItemEventId = null;
            }
        }
    }
}
