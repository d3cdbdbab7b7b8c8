using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The periodic schedules (a sub-periodic schedule runs through its own service, so queries leave it out).
    /// </summary>
    public class PeriodicScheduleRepository : ScheduleRepositoryBase<PeriodicSchedule, ISAPIPeriodicSchedule>, IPeriodicScheduleRepository
    {
        public IEnumerable<IPeriodicSchedule> GetItems(IUnitOfWork uow, ScheduleQuery query)
        {
            return Table(uow).AsEnumerable()
                .Where(s => !(s is SubPeriodicSchedule) && query.IsMatch(uow, s))
                .ToList();
        }
    }
}
