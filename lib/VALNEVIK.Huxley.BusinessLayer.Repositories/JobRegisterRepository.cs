/*
 * Stores job registers on the periodic-value base, supplying only the key match.
 */
using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class JobRegisterRepository : PeriodicValueRepositoryBase<JobRegister, ISAPIJobRegister, JobRegisterKey>, IJobRegisterRepository
    {
        protected override Expression<Func<JobRegister, bool>> KeyFilter(JobRegisterKey key)
        {
            // All four parts must match: job, account, year and month.
            return e => e.JobId == key.JobId && e.AccountId == key.AccountId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
