using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.EntityFinancial
{
    /// <summary>
    /// Keeps a job's cached activity totals in step with what is posted to it.
    /// </summary>
    public interface ISAPIJobFinancialService : IService
    {
        void AddToCaches(IDataSession ds, IJob job, int accountId, DateTime transactionDate, decimal amount, bool is13Period);

        void DeleteCachesByJob(IDataSession ds, IJob job);

        void AddCachesToParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        void SubtractCachesFromParentJob(IDataSession ds, IJob childJob, IJob parentJob);
    }
}
