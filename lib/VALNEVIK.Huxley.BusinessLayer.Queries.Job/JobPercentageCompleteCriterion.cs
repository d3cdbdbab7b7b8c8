/*
 * Matches jobs whose percent completed equals the given value exactly.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Job
{
    /// <summary>
    /// Jobs at exactly the given percent completed.
    /// </summary>
    public class JobPercentageCompleteCriterion : IQueryCriterion<ISAPIJob>
    {
        private readonly double _percentComplete;

        public JobPercentageCompleteCriterion(double percentComplete)
        {
            _percentComplete = percentComplete;
        }

        public bool IsMatch(IDataSession ds, ISAPIJob item)
        {
            // This is exact floating-point equality: 33.33 does not match a stored 33.333, so the
            // caller must pass the very value that is stored.
            return item.PercentCompleted == _percentComplete;
        }
    }
}
