using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The monthly totals of each time billing activity.
    /// </summary>
    public class TimeBillingTaskRegistersRepository : RepositoryBase<TimeBillingTaskRegisters, ISAPITimeBillingTaskRegisters>, ITimeBillingTaskRegistersRepository
    {
        public ISAPITimeBillingTaskRegisters GetItemByKey(IUnitOfWork uow, TimeBillingTaskRegistersKey key)
        {
            return Table(uow).FirstOrDefault(r => r.TimeBillingTaskId == key.TimeBillingTaskId && r.Year == key.Year && r.Month == key.Month);
        }

        /// <summary>
        /// Saves the register: a new one is added.
        /// </summary>
        public void Update(IDataSession ds, ISAPITimeBillingTaskRegisters item)
        {
            if (((TimeBillingTaskRegisters)item).RecordID == 0)
            {
                Insert((IUnitOfWork)ds, item);
            }
            else
            {
                Update((IUnitOfWork)ds, item);
            }
        }

        public IEnumerable<ISAPITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(IDataSession ds, int timeBillingTaskId)
        {
            return Table(ds).Where(r => r.TimeBillingTaskId == timeBillingTaskId).ToList();
        }

        public IEnumerable<ISAPITimeBillingTaskRegisters> GetRegistersByTimeBillingTaskandYear(IDataSession ds, int timeBillingTaskId, int fromHistoryYear, int toHistoryYear)
        {
            return Table(ds).Where(r => r.TimeBillingTaskId == timeBillingTaskId && r.Year >= fromHistoryYear && r.Year <= toHistoryYear).ToList();
        }

        public bool HasTimeBillingTaskRegisters(IUnitOfWork uow, int timeBillingTaskId)
        {
            return Table(uow).Any(r => r.TimeBillingTaskId == timeBillingTaskId);
        }
    }
}
