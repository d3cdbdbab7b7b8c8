/*
 * Matches job registers whose job id equals the given job id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobRegister
{
    /// <summary>
    /// Registers of one job.
    /// </summary>
    public class JobRegisterJobIdCriterion : IQueryCriterion<ISAPIJobRegister>
    {
        private readonly int _jobId;

        public JobRegisterJobIdCriterion(int jobId)
        {
            _jobId = jobId;
        }

        public bool IsMatch(IDataSession ds, ISAPIJobRegister item)
        {
            // This returns all registers of the job across accounts; add the account criterion to
            // narrow them.
            return item.JobId == _jobId;
        }
    }
}
