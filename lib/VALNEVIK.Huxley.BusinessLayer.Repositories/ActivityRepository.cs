/*
 * Looks up time-billing activities by identifier and checks whether any activity uses a given
 * income account or sold tax code, which callers can use before changing or removing them.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Activity
    /// </summary>
    public class ActivityRepository : RepositoryBase<Activity, ISAPIActivity>, IActivityRepository
    {
        public ISAPIActivity GetActivityByIdentifier(IUnitOfWork uow, string identifier)
        {
            return Table(uow).FirstOrDefault(a => a.Identifier == identifier);
        }

        public bool IsAccountReferenced(IDataSession ds, int accountId)
        {
            // Only the income account is checked.
            return Table(ds).Any(a => a.IncomeAccountId == accountId);
        }

        public bool IsTaxCodeReferenced(IDataSession ds, int taxCodeId)
        {
            // Only the tax code for sales is checked.
            return Table(ds).Any(a => a.SoldTaxCodeId == taxCodeId);
        }
    }
}
