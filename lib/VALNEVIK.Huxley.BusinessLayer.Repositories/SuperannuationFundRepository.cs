using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// SuperannuationFund
    /// </summary>
    public class SuperannuationFundRepository : RepositoryBase<SuperannuationFund, ISAPISuperannuationFund>, ISuperannuationFundRepository
    {
        /// <summary>
        /// A fund that the company file makes, which cannot be deleted.
        /// </summary>
        public ISAPISuperannuationFund GetNewSystemItem()
        {
            return new SuperannuationFund { IsSystem = true };
        }

        /// <summary>
        /// The fund whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPISuperannuationFund GetSuperannuationFundByName(IDataSession ds, string name)
        {
            var lower = (name ?? string.Empty).ToLower();
            return Table(ds).FirstOrDefault(f => f.Description.ToLower() == lower);
        }
    }
}
