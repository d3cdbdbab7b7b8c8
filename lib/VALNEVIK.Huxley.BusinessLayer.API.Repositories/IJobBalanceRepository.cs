/*
 * Declares the job balance store: periodic values keyed by JobBalanceKey, plus a check for an
 * account id that takes an IDataSession rather than a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJobBalanceRepository : IPeriodicValueRepository<ISAPIJobBalance, JobBalanceKey>
    {
        bool HasJobBalanceByAccountId(IDataSession uow, int accountId);

    }
}
