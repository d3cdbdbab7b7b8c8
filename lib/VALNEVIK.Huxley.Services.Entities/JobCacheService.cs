using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The other half of JobCacheService: the cache of a job, read in a data session.
    /// </summary>
    public partial class JobCacheService
    {
        /// <summary>
        /// The job's cache; a job that has none yet gets a new one in the session (saved with it).
        /// </summary>
        public ISAPIJobCache GetItemByJobId(IDataSession ds, int jobId)
        {
            Authorize();
            return ((IJobCacheRepository)Repository).GetOrCreateItemByJobId((IUnitOfWork)ds, jobId);
        }
    }
}
