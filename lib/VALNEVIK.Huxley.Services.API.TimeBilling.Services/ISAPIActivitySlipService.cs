/*
 * Declares the activity slip queries that the service side runs inside the caller's data session.
 * They check whether any slip refers to an employee, a payroll category, a job or a card, take job
 * references off slips, and fetch slips by activity, customer card or slip ids.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.TimeBilling.Services
{
    /// <summary>
    /// The service side of the ActivitySlip service.
    /// </summary>
    public interface ISAPIActivitySlipService : IIntActivitySlipService, ISAPIBusinessObjectService<IActivitySlip>
    {
        /// <summary>
        /// Checks an employee and a payroll category as a pair, unlike the single-id checks below.
        /// </summary>
        bool HasReferenceToPayrollCategoryForEmployee(IDataSession ds, int employeeId, int payrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToJob(IDataSession ds, int jobId);

        void RemoveJobReferences(IDataSession ds, int jobId);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipsByActivityId(IDataSession ds, int activityId);

        bool HasReferenceToEmployee(IDataSession session, int cardId);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipByCustomerId(IDataSession ds, int cardid);

        IEnumerable<ISAPIActivitySlip> GetActivitySlipsBySlipIds(IDataSession ds, IEnumerable<int> slipIds);
    }
}
