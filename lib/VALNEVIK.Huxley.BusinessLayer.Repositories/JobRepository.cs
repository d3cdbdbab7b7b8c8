/*
 * Reads jobs, which link to a parent through ParentJobId, and links a new cache to a job. A single
 * read also fills in the job's direct child ids. The list queries sort by Identifier and are
 * returned without ToList, so each enumeration queries again. Jobs marked IsHeader are the ones
 * listed as parents.
 */
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class JobRepository : RepositoryBase<Job, ISAPIJob>, IJobRepository
    {
        /// <summary>
        /// A job read with the ids of its child jobs.
        /// </summary>
        public override ISAPIJob GetItemById(IUnitOfWork uow, int id)
        {
            // A missing id returns null and skips the child query.
            var job = (Job)base.GetItemById(uow, id);
            if (job != null)
            {
                // Only direct children are found, not their children; a job with none is given an
                // empty list.
                job.SetChildren(Table(uow).Where(j => j.ParentJobId == id).Select(j => j.RecordID).ToList());
            }
            return job;
        }

        public IEnumerable<ISAPIJob> GetParentJobs(IUnitOfWork uow)
        {
            // This query and those below are not materialised.
            return Table(uow).Where(j => j.IsHeader).OrderBy(j => j.Identifier);
        }

        public IEnumerable<ISAPIJob> GetDetailJobs(IUnitOfWork uow)
        {
            return Table(uow).Where(j => !j.IsHeader).OrderBy(j => j.Identifier);
        }

        public IEnumerable<ISAPIJob> GetTopMostParentJobs(IUnitOfWork uow)
        {
            // Headers with no parent, i.e. the roots of the job tree.
            return Table(uow).Where(j => j.IsHeader && j.ParentJobId == null).OrderBy(j => j.Identifier);
        }

        public ISAPIJob GetJobByNumber(IUnitOfWork uow, string jobNumber)
        {
            // The first job with the identifier, or null when none has it.
            return Table(uow).FirstOrDefault(j => j.Identifier == jobNumber);
        }

        public IEnumerable<ISAPIJob> GetJobChildren(IUnitOfWork uow, ISAPIJob parentJob)
        {
            // The id is copied to a local so the query captures only a value and not the parent
            // object.
            var parentId = parentJob.Id;
            return Table(uow).Where(j => j.ParentJobId == parentId).OrderBy(j => j.Identifier);
        }

        public IEnumerable<ISAPIJob> GetJobsByCard(IUnitOfWork uow, int cardId)
        {
            // Jobs whose customer is the card, in identifier order.
            return Table(uow).Where(j => j.CustomerCardId == cardId).OrderBy(j => j.Identifier);
        }

        public void AttacheJobCacheOnInsert(IDataSession ds, IJob job, ISAPIJobCache jobCache)
        {
            // The cache is saved with the job; it takes the job's id once the job has one.
            var cache = (JobCache)jobCache;
            // Both casts throw InvalidCastException for any type other than the concrete Job and
            // JobCache.
            var entity = (Job)job;
            cache.Job = entity;
            ((HuxleyDataContext)ds).GetTable<JobCache>().InsertOnSubmit(cache);
        }

        /// <summary>
        /// Whether any stored job has the job as its parent.
        /// </summary>
        public bool JobHasChildren(IUnitOfWork uow, ISAPIJob job)
        {
            // An unsaved job, with id 0, returns false without a query.
            return job.Id != 0 && Table(uow).Any(j => j.ParentJobId == job.Id);
        }
    }
}
