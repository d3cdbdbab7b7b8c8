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
