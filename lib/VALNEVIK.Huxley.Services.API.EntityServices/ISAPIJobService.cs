/*
 * Extends the job service with queries over the job hierarchy, lookups by number or card, and
 * calls that raise a job's budget and recompute cached totals across the hierarchy.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIJobService : IIntJobService, ISAPIBusinessObjectService<IJob>
    {
        IEnumerable<IJob> GetParentJobs(IDataSession ds);

        IEnumerable<IJob> GetTopMostParentJobs(IDataSession ds);

        IJob GetJobByNumber(IDataSession ds, string jobNumber);

        /// <summary>
        /// Returns an IList rather than an IEnumerable, so callers get an indexable collection for
        /// the given parent.
        /// </summary>
        IList<IJob> GetDetailJobsByParentJob(IDataSession ds, IJob parentJob);

        IEnumerable<IJob> GetJobsByCard(IDataSession ds, ICard card);

        /// <summary>
        /// Takes the job by int id, while
        /// RecalculateCachedTotalBudgetAndPercentCompleteForHierarchy below takes the ISAPIJob
        /// itself.
        /// </summary>
        void IncrementJobBudget(IDataSession ds, int jobId, decimal amountToIncrement);

        void RecalculateCachedTotalBudgetAndPercentCompleteForHierarchy(IDataSession ds, ISAPIJob job);
    }
}
