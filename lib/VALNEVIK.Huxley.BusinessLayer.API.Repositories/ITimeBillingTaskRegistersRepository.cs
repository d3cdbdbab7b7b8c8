/*
 * Declares the time billing task register repository on IPeriodicValueRepository, keyed by
 * TimeBillingTaskRegistersKey. It adds queries per task and per year range, plus two existence
 * checks.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TimeBillingTaskRegisters
    /// </summary>
    public interface ITimeBillingTaskRegistersRepository : IPeriodicValueRepository<ISAPITimeBillingTaskRegisters, TimeBillingTaskRegistersKey>
    {
        IEnumerable<ISAPITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(IDataSession ds, int timeBillingTaskId);

        /// <summary>
        /// Reads through a data session with plain int years, while the two checks below take a
        /// unit of work.
        /// </summary>
        IEnumerable<ISAPITimeBillingTaskRegisters> GetRegistersByTimeBillingTaskandYear(IDataSession ds, int timeBillingTaskId, int fromHistoryYear, int toHistoryYear);

        bool HasTimeBillingTaskRegisters(IUnitOfWork uow, int timeBillingTaskId);

        bool HasTimeBillingTaskRegistersWithZero(IUnitOfWork uow, int timeBillingTaskId);
    }
}
