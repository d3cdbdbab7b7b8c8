/*
 * Stores job balances on the periodic-value base, keyed only by job and account, and can tell
 * whether any balance uses an account.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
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
        public bool HasJobBalanceByAccountId(IDataSession uow, int accountId)
        {
            // Counts a balance of any job; the session goes straight to the base Table.
            return Table(uow).Any(b => b.AccountId == accountId);
        }
        protected override Expression<Func<JobBalance, bool>> KeyFilter(JobBalanceKey key)
        {
            // The key has no year or month, so the filter matches every row for the job and
            // account pair, whatever its period.
            return e => e.JobId == key.JobId && e.AccountId == key.AccountId;
        }

    }
}
