/*
 * Extends the job register service with queries by job or account. It also adds calls that add an
 * amount to the register for a job, account, year and month, or that move registers between a
 * child job and its parent.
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
    public interface ISAPIJobRegisterService : IIntJobRegisterService, ISAPIBusinessObjectService<IJobRegister>
    {
        IEnumerable<IJobRegister> GetItemsByJob(IDataSession ds, int jobId);

        IEnumerable<IJobRegister> GetItemsByAccount(IDataSession ds, int accountId);

        bool HasItemsByAccount(IDataSession ds, int accountId);

        /// <summary>
        /// The period is passed as separate int year and month values, together with an is13Period
        /// flag.
        /// </summary>
        void AddToRegister(IDataSession ds, int jobId, int accountId, int year, int month, decimal amount, bool is13Period);

        void AddRegistersToParentJob(IDataSession ds, IJob childJob, IJob parentJob);

        void SubtractRegistersFromParentJob(IDataSession ds, IJob childJob, IJob parentJob);
    }
}
