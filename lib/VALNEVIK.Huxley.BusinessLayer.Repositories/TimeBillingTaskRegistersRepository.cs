using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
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
        /// <summary>
        /// The history of the key; a new, unsaved one with twelve empty months when the activity has none for the
        /// year yet.
        /// </summary>
        public ISAPITimeBillingTaskRegisters GetItemByKey(IUnitOfWork uow, TimeBillingTaskRegistersKey key)
        {
            return Histories(uow).FirstOrDefault(r => r.TimeBillingTaskId == key.TimeBillingTaskId && r.Year == key.Year)
                ?? GetNewItem(key);
        }

        public ISAPITimeBillingTaskRegisters GetNewItem(TimeBillingTaskRegistersKey key)
        {
            return new TimeBillingTaskRegisters
            {
                TimeBillingTaskId = key.TimeBillingTaskId,
                Year = key.Year,
                MonthRegisters = Enumerable.Range(1, 12).Select(p => new TimeBillingTaskRegister { Position = p }).ToList()
            };
        }

        public override ISAPITimeBillingTaskRegisters GetItemById(IUnitOfWork uow, int id)
        {
            return Histories(uow).FirstOrDefault(r => r.RecordID == id);
        }

        /// <summary>
        /// Saves the register: a new one is added.
        /// </summary>
        public void Update(IDataSession ds, ISAPITimeBillingTaskRegisters item)
        {
            if (item.IsNew)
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
            return Histories(ds).Where(r => r.TimeBillingTaskId == timeBillingTaskId).ToList();
        }

        public IEnumerable<ISAPITimeBillingTaskRegisters> GetRegistersByTimeBillingTaskandYear(IDataSession ds, int timeBillingTaskId, int fromHistoryYear, int toHistoryYear)
        {
            return Histories(ds).Where(r => r.TimeBillingTaskId == timeBillingTaskId && r.Year >= fromHistoryYear && r.Year <= toHistoryYear).ToList();
        }

        /// <summary>
        /// Whether the activity has a month with sales, cost of sales or units recorded.
        /// </summary>
        public bool HasTimeBillingTaskRegisters(IUnitOfWork uow, int timeBillingTaskId)
        {
            return MonthRegistersOf(uow, timeBillingTaskId).Any(m => m.Sales != 0 || m.CostOfSales != 0 || m.Units != 0);
        }

        /// <summary>
        /// Whether the activity has registers that hold only zero values.
        /// </summary>
        public bool HasTimeBillingTaskRegistersWithZero(IUnitOfWork uow, int timeBillingTaskId)
        {
            var months = MonthRegistersOf(uow, timeBillingTaskId);
            return Table(uow).Any(r => r.TimeBillingTaskId == timeBillingTaskId)
                   && months.All(m => m.Sales == 0 && m.CostOfSales == 0 && m.Units == 0);
        }

        private static List<TimeBillingTaskRegister> MonthRegistersOf(IDataSession ds, int timeBillingTaskId)
        {
            return Histories(ds).Where(r => r.TimeBillingTaskId == timeBillingTaskId).ToList().SelectMany(r => r.MonthRegisters).ToList();
        }

        private static IQueryable<TimeBillingTaskRegisters> Histories(IDataSession ds)
        {
            return Table(ds).Include(r => r.MonthRegisters);
        }
    }
}
