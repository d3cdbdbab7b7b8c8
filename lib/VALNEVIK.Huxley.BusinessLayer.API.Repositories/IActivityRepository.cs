/*
 * Repository contract for activities: lookup by identifier under a unit of work, and checks under
 * a data session for references to an account or tax code.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// Activity
    /// </summary>
    public interface IActivityRepository : IRepository<ISAPIActivity>
    {
        ISAPIActivity GetActivityByIdentifier(IUnitOfWork uow, string identifier);

        bool IsAccountReferenced(IDataSession ds, int accountId);

        bool IsTaxCodeReferenced(IDataSession ds, int taxCodeId);
    }
}
