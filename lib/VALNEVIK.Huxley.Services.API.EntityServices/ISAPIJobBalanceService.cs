/*
 * Extends the job balance service with per-job and per-account queries. It also adds calls that
 * set or add to balances, and that add or subtract a child job's balances to or from its parent.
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
    public interface ISAPIJobBalanceService : IIntJobBalanceService, ISAPIBusinessObjectService<IJobBalance>
    {
        IEnumerable<IJobBalance> GetItemsByJobId(IDataSession ds, int jobId);

        IEnumerable<IJobBalance> GetItemsByAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// Takes the IJob itself rather than its id, plus the account id and a decimal amount.
        /// AddToCurrentBalance below has the same arguments.
        /// </summary>
        void SetOpeningBalanceAndUpdateChanges(IDataSession ds, IJob job, int accountId, decimal amount);

        void AddToCurrentBalance(IDataSession ds, IJob job, int accountId, decimal amount);

        /// <summary>
        /// Both this call and SubtractBalancesFromParentJob take the child job first and the parent
        /// job second.
        /// </summary>
        void AddBalancesToParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        void SubtractBalancesFromParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        bool HasJobBalanceByAccountId(IDataSession dataSession, int accountId);
    }
}
