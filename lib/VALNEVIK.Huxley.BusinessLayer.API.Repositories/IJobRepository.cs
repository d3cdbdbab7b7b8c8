/*
 * Declares the job store: queries over the job hierarchy (parents, details, top-most parents and
 * children), lookups by job number and by card, and one member that takes a data session, a job
 * and its cache.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJobRepository : IRepository<ISAPIJob>
    {
        IEnumerable<ISAPIJob> GetParentJobs(IUnitOfWork uow);

        IEnumerable<ISAPIJob> GetDetailJobs(IUnitOfWork uow);

        IEnumerable<ISAPIJob> GetTopMostParentJobs(IUnitOfWork uow);

        ISAPIJob GetJobByNumber(IUnitOfWork uow, string jobNumber);

        bool JobHasChildren(IUnitOfWork uow, ISAPIJob job);

        IEnumerable<ISAPIJob> GetJobChildren(IUnitOfWork uow, ISAPIJob parentJob);

        IEnumerable<ISAPIJob> GetJobsByCard(IUnitOfWork uow, int cardId);

        /// <summary>
        /// Takes an IDataSession rather than the IUnitOfWork the queries use, along with both the
        /// job and an ISAPIJobCache.
        /// </summary>
        void AttacheJobCacheOnInsert(IDataSession ds, IJob job, ISAPIJobCache jobCache);

    }
}
