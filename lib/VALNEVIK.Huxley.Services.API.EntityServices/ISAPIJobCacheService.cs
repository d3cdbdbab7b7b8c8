/*
 * Extends the job cache service with calls that add a decimal amount to a job's cache, either
 * overall or as income, expense or cost. It also adds calls that add or subtract a child job's
 * cache to or from its parent.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIJobCacheService : IIntJobCacheService, ISAPIBusinessObjectService<IJobCache>
    {

        /// <summary>
        /// Each of the four Add calls carries an is13Period flag, and only AddToCache also takes an
        /// account id.
        /// </summary>
        void AddToCache(IDataSession ds, IJob job, int accountId, decimal amount, bool is13Period);

        void AddToIncome(IDataSession ds, IJob job, decimal amount, bool is13Period);

        void AddToExpense(IDataSession ds, IJob job, decimal amount, bool is13Period);

        void AddToCost(IDataSession ds, IJob job, decimal amount, bool is13Period);

        void AddCacheToParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        void SubtractCacheFromParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        ISAPIJobCache GetItemByJobId(IDataSession ds, int jobId);
    }
}
