/*
 * Matches job balances whose account id equals the given account id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobBalance
{
    /// <summary>
    /// Balances of one account.
    /// </summary>
    public class JobBalanceAccountIdCriterion : IQueryCriterion<ISAPIJobBalance>
    {
        private readonly int _accountId;

        public JobBalanceAccountIdCriterion(int accountId)
        {
            _accountId = accountId;
        }

        public bool IsMatch(IDataSession ds, ISAPIJobBalance item)
        {
            // This is plain equality; combine it with a job id criterion in a query to pick one
            // job's balance on one account.
            return item.AccountId == _accountId;
        }
    }
}
