/*
 * Declares the repository of build item events: a line factory, a count and a list of events by
 * job id, and clearing of reversal links.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IBuildItemEventRepository : IRepository<ISAPIBuildItemEvent>
    {
        ISAPIBuildItemEventLine GetNewLine();

        /// <summary>
        /// Counts the events of the job, for the same job that GetEventByJobId lists.
        /// </summary>
        int GetEventByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIBuildItemEvent> GetEventByJobId(IUnitOfWork uow, int jobId);

        /// <summary>Builds that reversed the event no longer name it.</summary>
        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);
    }
}
