/*
 * Declares the job budget store, adding lookups by job and by job and account, and a check for an
 * account id, each run within the caller's unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJobBudgetRepository : IRepository<ISAPIJobBudget>
    {
        IEnumerable<ISAPIJobBudget> GetJobBudgetsByJobId(IUnitOfWork uow, int jobId);

        ISAPIJobBudget GetJobBudgetByJobAndAccountId(IUnitOfWork uow, int jobId, int accountId);

        bool HasJobBudgetByAccountId(IUnitOfWork uow, int accountId);

    }
}
