/*
 * Adds tax-code and account reference checks, lookup by identifier and default rate lookup to the
 * IActivity business-object service.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIActivityService : IIntActivityService, ISAPIBusinessObjectService<IActivity>
    {
        bool IsTaxCodeReferenced(IDataSession ds, int taxCodeId);

        bool IsAccountReferenced(IDataSession ds, int accountId);

        IActivity GetActivityByIdentifier(IDataSession ds, string identifier);

        /// <summary>
        /// employeeId and customerId are nullable, so the rate can be requested with either or both
        /// left out.
        /// </summary>
        decimal GetDefaultRate(IDataSession ds, int activityId, int? employeeId, int? customerId);
    }
}
