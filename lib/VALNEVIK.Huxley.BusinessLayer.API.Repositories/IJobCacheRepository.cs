/*
 * Declares the job cache store, adding one lookup by job id that runs within the caller's unit of
 * work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJobCacheRepository : IRepository<ISAPIJobCache>
    {
        ISAPIJobCache GetOrCreateItemByJobId(IUnitOfWork uow, int jobId);

    }
}
