using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class JobBalanceRepository : PeriodicValueRepositoryBase<JobBalance, ISAPIJobBalance, JobBalanceKey>, IJobBalanceRepository
    {
        protected override Expression<Func<JobBalance, bool>> KeyFilter(JobBalanceKey key)
        {
            return e => e.JobId == key.JobId && e.AccountId == key.AccountId;
        }

    }
}
