using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Linq;
using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountRegisterRepository : PeriodicValueRepositoryBase<AccountRegister, ISAPIAccountRegister, AccountRegisterKey>, IAccountRegisterRepository
    {
        protected override Expression<Func<AccountRegister, bool>> KeyFilter(AccountRegisterKey key)
        {
            return e => e.AccountId == key.AccountId && e.Year == key.Year && e.Month == key.Month;
        }


        public void InsertDefaultRecordsForMissingPeriods(IUnitOfWork uow, int sourceAccountId, IAccountHierarchy targetHierarchy)
        {
            var periods = Table(uow).Where(r => r.AccountId == sourceAccountId).Select(r => new { r.Year, r.Month }).ToList();
            foreach (var accountId in targetHierarchy)
            {
                var existing = Table(uow).Where(r => r.AccountId == accountId).Select(r => new { r.Year, r.Month }).ToList();
                foreach (var period in periods.Where(p => !existing.Contains(p)))
                {
                    Table(uow).InsertOnSubmit(new AccountRegister { AccountId = accountId, Year = period.Year, Month = period.Month });
                }
            }
            uow.SubmitChanges();
        }

        public void UpdateAccountRegisters(IUnitOfWork uow, IAccountHierarchy hierarchy, IActivitySummary activity)
        {
            foreach (var accountId in hierarchy)
            {
                var row = Table(uow).FirstOrDefault(r => r.AccountId == accountId && r.Year == activity.Year && r.Month == activity.Month);
                if (row == null)
                {
                    row = new AccountRegister { AccountId = accountId, Year = activity.Year, Month = activity.Month };
                    Table(uow).InsertOnSubmit(row);
                }
                row.Activity += activity.Activity ?? 0m;
                row.Adjustment += activity.Adjustment ?? 0m;
                row.Activity13Period += activity.Activity13Period ?? 0m;
                row.Adjustment13Period += activity.Adjustment13Period ?? 0m;
                if (activity.UnitCount != null)
                {
                    row.UnitCount = (row.UnitCount ?? 0m) + activity.UnitCount;
                }
            }
        }
    }
}
