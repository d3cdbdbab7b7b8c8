/*
 * Queries activity slips by provider, customer, job, activity, ids or date range. It finds slips
 * that still have something to bill and maps slips to the sales that billed them. Reads from this
 * class only query and never change rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public class ActivitySlipRepository : RepositoryBase<ActivitySlip, ISAPIActivitySlip>, IActivitySlipRepository
    {
        /// <summary>
        /// The slips of an employee (their provider) dated from one day to another, both included.
        /// </summary>
        public IEnumerable<IActivitySlip> GetItemsByDateRange(IUnitOfWork uow, int employeeId, DateTime from, DateTime to)
        {
            // Times are dropped and the end is made exclusive, so 3 May 14:00 to 5 May 09:00
            // becomes 3 May 00:00 up to 6 May 00:00, and a slip late on 5 May is still included.
            var first = from.Date;
            var last = to.Date.AddDays(1);
            return Table(uow).Where(s => s.ProviderCardId == employeeId && s.Date >= first && s.Date < last).ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByCardId(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Where(s => s.ProviderCardId == cardId).ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByCustomerId(IUnitOfWork uow, int customerId)
        {
            return Table(uow).Where(s => s.CustomerId == customerId).ToList();
        }

        public ISAPIActivitySlip GetActivitySlipByIdentifier(IUnitOfWork uow, string identifier)
        {
            return Table(uow).FirstOrDefault(s => s.Identifier == identifier);
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipsByActivityId(IUnitOfWork uow, int activityId)
        {
            return Table(uow).Where(s => s.ActivityId == activityId).ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipsBySlipIds(IUnitOfWork uow, IEnumerable<int> slipIds)
        {
            var ids = slipIds.ToList();
            return Table(uow).Where(s => ids.Contains(s.RecordID)).ToList();
        }

        public IEnumerable<ISAPIActivitySlip> GetActivitySlipsByJobId(IUnitOfWork uow, int jobId)
        {
            return Table(uow).Where(s => s.JobId == jobId).ToList();
        }

        /// <summary>
        /// The slips of a customer, provider and job (an id of 0 or less takes any) that still have something to
        /// bill: an amount (rate times units, less adjustments and what was billed) when working in dollars, else
        /// units.
        /// </summary>
        public IEnumerable<ISAPIActivitySlip> GetActivitySlipByFilterParam(IUnitOfWork uow, int customerId, int cardId, int jobId, bool workInDollar)
        {
            // The id filters run in the database; the amounts still to bill are worked out in
            // memory on the rows read.
            var slips = Table(uow).Where(s => (customerId <= 0 || s.CustomerId == customerId)
                                             && (cardId <= 0 || s.ProviderCardId == cardId)
                                             && (jobId <= 0 || s.JobId == jobId)).ToList();
            // For example, 4 units at a rate of 50 less a 20 adjustment and 180 billed leaves 0,
            // so the slip is left out; in units, 4 less 1 adjusted and 2 billed leaves 1, so it
            // stays.
            return slips.Where(s => workInDollar
                    ? s.UnitCount * s.Rate - s.AdjustmentAmount - s.AlreadyBilledAmount != 0
                    : s.UnitCount - s.AdjustmentCount - s.AlreadyBilledCount != 0)
                .ToList();
        }

        public bool HasReferenceToEmployee(IDataSession ds, int cardId)
        {
            return Table(ds).Any(s => s.ProviderCardId == cardId);
        }

        public bool HasReferenceToJob(IDataSession ds, int jobId)
        {
            return Table(ds).Any(s => s.JobId == jobId);
        }

        public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            // Gives the same answer as HasReferenceToJob.
            return Table(ds).Any(s => s.JobId == jobId);
        }

        public bool HasReferenceToPayrollCategoryForEmployee(IUnitOfWork uow, int cardId, int hourlyWagesPayrollCategoryId)
        {
            // True only when the employee's own slips use the hourly wages category.
            return Table(uow).Any(s => s.ProviderCardId == cardId && s.HourlySalaryPayrollCategoryId == hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IUnitOfWork uow, int hourlyWagesPayrollCategoryId)
        {
            return Table(uow).Any(s => s.HourlySalaryPayrollCategoryId == hourlyWagesPayrollCategoryId);
        }

        /// <summary>
        /// The sales that bill the slips: a sale names its slip transaction, whose lines name the slips.
        /// </summary>
        public IEnumerable<ISaleEventSlipTransactionLineProjection> GetSaleEventSlipTransactionLineProjection(IUnitOfWork uow, IEnumerable<int> slipIds)
        {
            // The ids go into a set because the filtering runs in memory; a repeated id makes no
            // difference.
            var ids = new HashSet<int>(slipIds);
            // The raw query reads every pair of sale and slip line, and only then keeps the wanted
            // slips. A slip billed by several sales gives one row for each sale.
            return ((HuxleyDataContext)uow).Database
                .SqlQueryRaw<SaleEventSlipTransactionLineProjection>(
                    "SELECT l.ActivitySlipId AS ActivitySlipId, s.RecordID AS SaleEventId FROM SaleEvent s " +
                    "JOIN ActivitySlipTransactionLine l ON l.ActivitySlipTransactionId = s.ActivitySlipTransactionId")
                .AsEnumerable()
                .Where(p => ids.Contains(p.ActivitySlipId))
                .ToList();
        }
    }
}
