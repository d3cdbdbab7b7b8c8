/*
 * Reads and deletes time-billing task register records through the repository, cast to
 * ITimeBillingTaskRegistersRepository. Registers can be read by task, or by task and a
 * history-year range. The public reads each open their own unit of work and build a list before it
 * is disposed. The overload that takes an IDataSession runs inside a caller's session instead. The
 * delete uses that overload, so its lookups, deletes and single SubmitChanges all share one
 * session.
 */
namespace VALNEVIK.Huxley.Services.TimeBilling
{
    using System.Collections.Generic;
    using System.Linq;
    using BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities.TimeBilling;
    using VALNEVIK.Huxley.API.Services.TimeBilling;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.TimeBilling;
    using VALNEVIK.Huxley.Services.Core;

    /// <summary>
    /// Service class that provides operations for the <see cref="ISAPITimeBillingTaskRegisters" /> business entity.
    /// </summary>
    [RegisterProfiledType(typeof(ITimeBillingTaskRegistersService))]
    [EndpointContract(typeof(IIntTimeBillingTaskRegistersService))]
    public class TimeBillingTaskRegistersService :
        PeriodicValueService<ITimeBillingTaskRegisters, ISAPITimeBillingTaskRegisters, TimeBillingTaskRegistersKey>,
        ISAPITimeBillingTaskRegistersService
    {
        public TimeBillingTaskRegistersService(ICompanyFile cf) : base(cf)
        {
        }

        public IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(int timeBillingTaskId)
        {
            // ToList runs inside the using block, so the rows are read while the unit of work is
            // still open rather than when the caller enumerates.
            using (var session = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return
                    ((ITimeBillingTaskRegistersRepository)this.Repository).GetRegistersByTimeBillingTask(session, timeBillingTaskId)
                    .Cast<ITimeBillingTaskRegisters>().ToList();
            }
        }

        /// <summary>
        /// Both years go to the repository unchanged, so whether the range is inclusive is decided
        /// there.
        /// </summary>
        public IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTaskandYear(int timeBillingTaskId, int fromHistoryYear, int toHistoryYear)
        {
            using (var session = this.CompanyFile.GetNewUnitOfWork(true))
            {
                return
                    ((ITimeBillingTaskRegistersRepository)this.Repository).GetRegistersByTimeBillingTaskandYear(session, timeBillingTaskId, fromHistoryYear, toHistoryYear)
                    .Cast<ITimeBillingTaskRegisters>().ToList();
            }
        }

        public void DeleteRegistersByTimeBillingTask(int timeBillingTaskId)
        {
            using (var session = this.CompanyFile.GetSummaryDataSession(false))
            {
                var modifiableRepository = (ITimeBillingTaskRegistersRepository)this.Repository;
                // The rows are fetched with the session overload, which returns a finished list,
                // so deleting rows cannot disturb the loop.
                foreach (var lines in this.GetRegistersByTimeBillingTask(session, timeBillingTaskId))
                {
                    modifiableRepository.Delete(session, (ISAPITimeBillingTaskRegisters)lines);
                }

                // Nothing is persisted until this single submit for all deletes; if the task has
                // no registers, nothing is deleted.
                session.SubmitChanges();
            }
        }

        /// <summary>
        /// This method allows calling from within SAPI
        /// </summary>
        /// <param name="ds">Call as part of another unit of work, session.</param>
        public IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(IDataSession ds, int timeBillingTaskId)
        {
            // The session is cast to IUnitOfWork, so a session that does not implement it throws
            // InvalidCastException here.
            return
                ((ITimeBillingTaskRegistersRepository)this.Repository).GetRegistersByTimeBillingTask((IUnitOfWork)ds, timeBillingTaskId)
                .Cast<ITimeBillingTaskRegisters>().ToList();
        }
    }
}
