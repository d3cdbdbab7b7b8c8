/*
 * Matches job balances that belong to the given job id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobBalance
{
    /// <summary>
    /// Balances of one job.
    /// </summary>
    public class JobBalanceJobIdCriterion : IQueryCriterion<ISAPIJobBalance>
    {
        private readonly int _jobId;

        public JobBalanceJobIdCriterion(int jobId)
        {
            _jobId = jobId;
        }

        public bool IsMatch(IDataSession ds, ISAPIJobBalance item)
        {
            // Every balance of the job matches regardless of account; pair this with the account
            // criterion to narrow the result.
            return item.JobId == _jobId;
        }
    }
}
