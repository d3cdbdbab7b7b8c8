using System;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The profit splits of a company file.
    /// </summary>
    public interface IProfitSplitRepository : IRepository<IProfitSplit>
    {
        IProfitSplit GetByDate(IUnitOfWork uow, DateTime date);
    }
}
