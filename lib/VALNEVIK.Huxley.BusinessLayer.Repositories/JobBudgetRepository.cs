/*
 * Reads job budgets by job or by job and account, and checks whether any budget uses an account,
 * all through the base table.
 */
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
    public class JobBudgetRepository : RepositoryBase<JobBudget, ISAPIJobBudget>, IJobBudgetRepository
    {
        public IEnumerable<ISAPIJobBudget> GetJobBudgetsByJobId(IUnitOfWork uow, int jobId)
        {
            // An unordered list, empty when the job has no budgets.
            return Table(uow).Where(b => b.JobId == jobId).ToList();
        }

        public ISAPIJobBudget GetJobBudgetByJobAndAccountId(IUnitOfWork uow, int jobId, int accountId)
        {
            // The first match, or null when there is none; if several rows share the job and
            // account, which one is returned depends on database order.
            return Table(uow).FirstOrDefault(b => b.JobId == jobId && b.AccountId == accountId);
        }

        public bool HasJobBudgetByAccountId(IUnitOfWork uow, int accountId)
        {
            // Counts a budget on any job.
            return Table(uow).Any(b => b.AccountId == accountId);
        }
    }
}
