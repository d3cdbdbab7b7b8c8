/*
 * Returns a job's cache, reusing a stored one or one already tracked in this session, and makes a
 * new one only when neither exists.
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
    public class JobCacheRepository : RepositoryBase<JobCache, ISAPIJobCache>, IJobCacheRepository
    {
        public ISAPIJobCache GetOrCreateItemByJobId(IUnitOfWork uow, int jobId)
        {
            // The stored table is searched first, then the entities the change tracker holds, so a
            // cache added earlier in this session but not yet saved is reused instead of made
            // twice.
            var cache = Table(uow).FirstOrDefault(c => c.JobId == jobId)
                ?? ((HuxleyDataContext)uow).ChangeTracker.Entries<JobCache>().Select(e => e.Entity).FirstOrDefault(c => c.JobId == jobId);
            if (cache == null)
            {
                // The new cache has only JobId set; it is passed to InsertOnSubmit and returned at
                // once.
                cache = new JobCache { JobId = jobId };
                Table(uow).InsertOnSubmit(cache);
            }
            return cache;
        }
    }
}
