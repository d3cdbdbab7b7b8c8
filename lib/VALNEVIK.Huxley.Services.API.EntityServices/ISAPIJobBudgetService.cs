/*
 * Extends the job budget service with lookups of budgets by job, or by job and account together,
 * and a check for whether any budget uses an account.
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
    public interface ISAPIJobBudgetService : IIntJobBudgetService, ISAPIBusinessObjectService<IJobBudget>
    {
        IEnumerable<ISAPIJobBudget> GetJobBudgetsByJobId(IDataSession dataSession, int jobId);

        /// <summary>
        /// Returns a single budget for the pair of job id and account id.
        /// </summary>
        ISAPIJobBudget GetJobBudgetByJobAndAccountId(IDataSession dataSession, int jobId, int accountId);

        bool HasJobBudgetByAccountId(IDataSession dataSession, int accountId);
    }
}
