/*
 * Reads and maintains monthly budget rows for accounts. The profit-and-loss and balance-sheet
 * reads pick account ids in memory, then keep the budgets inside a year-month range folded into
 * one number. Copying periods inserts empty rows for the target account and submits them. Updating
 * one month adds to its amount and does not submit.
 */
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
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
    public class AccountBudgetRepository : PeriodicValueRepositoryBase<AccountBudget, ISAPIAccountBudget, AccountBudgetKey>, IAccountBudgetRepository
    {
        public IEnumerable<ISAPIAccountBudget> GetProfitAndLossBudgets(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // AsEnumerable loads every account, and the account kind test then runs in memory.
            var profitAndLoss = ((HuxleyDataContext)uow).Set<Account>().AsEnumerable().Where(a => a.IsProfitAndLossAccount).Select(a => a.RecordID).ToList();
            return InPeriod(uow, yearFrom, monthFrom, yearTo, monthTo).Where(b => profitAndLoss.Contains(b.AccountId)).ToList();
        }

        public IEnumerable<ISAPIAccountBudget> GetBalanceSheetBudgets(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            var balanceSheet = ((HuxleyDataContext)uow).Set<Account>().AsEnumerable().Where(a => a.IsBalanceSheetAccount).Select(a => a.RecordID).ToList();
            return InPeriod(uow, yearFrom, monthFrom, yearTo, monthTo).Where(b => balanceSheet.Contains(b.AccountId)).ToList();
        }
        protected override Expression<Func<AccountBudget, bool>> KeyFilter(AccountBudgetKey key)
        {
            // The key matches on account and year only, so one key selects every month of that
            // year.
            return e => e.AccountId == key.AccountId && e.Year == key.Year;
        }


        public void InsertDefaultRecordsForMissingPeriods(IUnitOfWork uow, int sourceAccountId, int targetAccountId)
        {
            var target = Table(uow).Where(b => b.AccountId == targetAccountId).Select(b => new { b.Year, b.Month }).ToList();
            foreach (var period in Table(uow).Where(b => b.AccountId == sourceAccountId).Select(b => new { b.Year, b.Month }).ToList())
            {
                // Anonymous types compare by value, so Contains finds a target period with the
                // same Year and Month.
                if (!target.Contains(period))
                {
                    Table(uow).InsertOnSubmit(new AccountBudget { AccountId = targetAccountId, Year = period.Year, Month = period.Month });
                }
            }
            uow.SubmitChanges();
        }

        public void UpdateAccountBudgets(IUnitOfWork uow, int accountId, IBudgetSummary budget)
        {
            var row = Table(uow).FirstOrDefault(b => b.AccountId == accountId && b.Year == budget.Year && b.Month == budget.Month);
            if (row == null)
            {
                row = new AccountBudget { AccountId = accountId, Year = budget.Year, Month = budget.Month };
                Table(uow).InsertOnSubmit(row);
            }
            // A null budget amount adds 0: an existing 500 plus 120 gives 620, and a null amount
            // leaves it at 500.
            row.Amount = row.Amount + (budget.Amount ?? 0m);
        }

        private IEnumerable<AccountBudget> InPeriod(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // Year and month fold into one ordered number: year 5, month 11 gives 511, and year 6,
            // month 2 gives 602, so 512 for month 12 of year 5 falls inside the range.
            var from = yearFrom * 100 + monthFrom;
            var to = yearTo * 100 + monthTo;
            // The whole budget table is read, and the range is filtered in memory.
            return Table(uow).AsEnumerable().Where(b => b.Year * 100 + b.Month >= from && b.Year * 100 + b.Month <= to);
        }
    }
}
