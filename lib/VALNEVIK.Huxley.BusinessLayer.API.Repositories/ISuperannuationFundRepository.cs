/*
 * Declares the superannuation fund repository: the generic IRepository plus a system-item factory
 * and a lookup by name.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// SuperannuationFund
    /// </summary>
    public interface ISuperannuationFundRepository : IRepository<ISAPISuperannuationFund>
    {
        ISAPISuperannuationFund GetNewSystemItem();

        /// <summary>
        /// Takes a data session, not a unit of work.
        /// </summary>
        ISAPISuperannuationFund GetSuperannuationFundByName(IDataSession ds, string name);
    }
}
