/*
 * Repository contract for activity slips: lists by employee and date range, card, customer, job,
 * activity or slip ids, lookup by identifier, and checks for references to an employee, a job or
 * an hourly wages payroll category. The employee and job checks take a data session, while the
 * payroll category checks and all reads take a unit of work.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public interface IActivitySlipRepository : IRepository<ISAPIActivitySlip>
    {
        /// <summary>
        /// Unlike the other lists, returns IActivitySlip rather than ISAPIActivitySlip; it is
        /// bounded by one employee and both dates.
        /// </summary>
        IEnumerable<IActivitySlip> GetItemsByDateRange(IUnitOfWork uow, int employeeId, DateTime from, DateTime to);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipByCardId(IUnitOfWork uow, int cardId);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipByCustomerId(IUnitOfWork uow, int customerId);

        ISAPIActivitySlip GetActivitySlipByIdentifier(IUnitOfWork uow, string identifier);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipsByActivityId(IUnitOfWork uow, int activityId);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipsBySlipIds(IUnitOfWork uow, IEnumerable<int> slipIds);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipsByJobId(IUnitOfWork uow, int jobId);

        /// <summary>
        /// Filters by customer, card and job together, with a workInDollar flag.
        /// </summary>
        IEnumerable<ISAPIActivitySlip> GetActivitySlipByFilterParam(IUnitOfWork uow, int customerId, int cardId, int jobId, bool workInDollar);

        bool HasReferenceToEmployee(IDataSession ds, int cardId);

        bool HasReferenceToJob(IDataSession ds, int jobId);

        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        /// <summary>
        /// Narrower than HasReferenceToHourlyWagesPayrollCategory: limited to the one employee's
        /// card.
        /// </summary>
        bool HasReferenceToPayrollCategoryForEmployee(IUnitOfWork uow, int cardId, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IUnitOfWork uow, int hourlyWagesPayrollCategoryId);

        /// <summary>
        /// Returns sale-event transaction line projections for the given slip ids, not the slips
        /// themselves.
        /// </summary>
        IEnumerable<ISaleEventSlipTransactionLineProjection> GetSaleEventSlipTransactionLineProjection(IUnitOfWork uow, IEnumerable<int> slipIds);
    }
}
