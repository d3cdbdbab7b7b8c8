/*
 * Matches job registers whose account id equals the given account id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobRegister
{
    /// <summary>
    /// Registers of one account.
    /// </summary>
    public class JobRegisterAccountIdCriterion : IQueryCriterion<ISAPIJobRegister>
    {
        private readonly int _accountId;

        public JobRegisterAccountIdCriterion(int accountId)
        {
            _accountId = accountId;
        }

        public bool IsMatch(IDataSession ds, ISAPIJobRegister item)
        {
            // This is plain equality; entries of every job on that account match unless a job id
            // criterion is also added.
            return item.AccountId == _accountId;
        }
    }
}
