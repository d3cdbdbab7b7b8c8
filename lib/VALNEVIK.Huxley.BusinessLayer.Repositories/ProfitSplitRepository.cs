using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The profit splits of a company file.
    /// </summary>
    public class ProfitSplitRepository : RepositoryBase<ProfitSplit, IProfitSplit>, IProfitSplitRepository
    {
        public ProfitSplitRepository()
        {
        }

        /// <summary>A repository for a company file of this product profile.</summary>
        public ProfitSplitRepository(VALNEVIK.Huxley.API.Configuration.IProductProfile productProfile)
        {
        }

        /// <summary>
        /// The accounts that the allocations of the profit splits put profit to (current and retained earnings).
        /// </summary>
        public System.Collections.Generic.IEnumerable<int> GetAllUsages(IUnitOfWork uow)
        {
            var allocations = ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)uow).GetTable<ProfitSplitAllocation>().ToList();
            return allocations.Select(a => a.CurrentEarningsAccountRecordId)
                .Concat(allocations.Select(a => a.RetainedEarningsAccountRecordId))
                .Where(id => id.HasValue).Select(id => id.Value).Distinct().ToList();
        }

        /// <summary>
        /// The split in force on the date: the latest one effective on or before it.
        /// </summary>
        public IProfitSplit GetByDate(IUnitOfWork uow, DateTime date)
        {
            return Table(uow).Include(p => p.ProfitSplitAllocation)
                .Where(p => p.EffectiveDate <= date)
                .OrderByDescending(p => p.EffectiveDate)
                .FirstOrDefault();
        }
    }
}
