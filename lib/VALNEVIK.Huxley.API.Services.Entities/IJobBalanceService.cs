/*
 * Extends IBusinessObjectService<IJobBalance> with queries by job id and by account id, plus a
 * void call that takes the job, an account id and a decimal opening balance.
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
    public interface IJobBalanceService : IBusinessObjectService<IJobBalance>
    {
        IEnumerable<IJobBalance> GetItemsByJobId(int jobId);

        IEnumerable<IJobBalance> GetItemsByAccountId(int accountId);

        void SetOpeningBalanceAndUpdateChanges(IJob job, int accountId, decimal openingBalance);
    }
}
