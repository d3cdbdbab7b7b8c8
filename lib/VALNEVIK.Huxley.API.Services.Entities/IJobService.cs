/*
 * Adds job hierarchy and card queries to IBusinessObjectService<IJob>; the parent-job queries
 * return IEnumerable, while the detail-job and card queries return IList, so only the latter offer
 * Count and indexing.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IJobService : IBusinessObjectService<IJob>
    {
        IEnumerable<IJob> GetParentJobs();

        IList<IJob> GetDetailJobs();

        /// <summary>
        /// This overload takes the parent job; the one above takes no arguments.
        /// </summary>
        IList<IJob> GetDetailJobs(IJob parentJob);

        IEnumerable<IJob> GetTopMostParentJobs();

        IJob GetJobByIdentifier(string jobNumber);

        IList<IJob> GetJobsByCard(int cardId);

        IList<IJob> GetCompleteJobsByCard(int cardId);

        IList<IJob> GetIncompleteJobsByCard(int cardId);
    }
}
