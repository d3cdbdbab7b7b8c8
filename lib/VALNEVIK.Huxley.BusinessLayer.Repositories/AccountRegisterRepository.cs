/*
 * Keeps one register row per account and month with four amounts (activity, adjustment, and their
 * 13th-period versions) and an optional unit count, and answers totals over month ranges. Periods
 * are compared as the number year * 100 + month, and most filtering and summing runs in memory
 * after reading the rows. UpdateAccountRegisters adds posted amounts to every account of a
 * hierarchy, and RecalculateAccountRegisterHeader rebuilds header rows from their children.
 * Neither of those two submits; InsertDefaultRecordsForMissingPeriods does.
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
    public class AccountRegisterRepository : PeriodicValueRepositoryBase<AccountRegister, ISAPIAccountRegister, AccountRegisterKey>, IAccountRegisterRepository
    {
        public IDictionary<int, decimal> GetActivityAdjustmentTotal(IUnitOfWork uow, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // SQLite cannot sum decimals: the registers of the period are read and summed here.
            return InPeriod(uow, accountIds, yearFrom, monthFrom, yearTo, monthTo)
                .GroupBy(r => r.AccountId)
                .ToDictionary(g => g.Key, g => g.Sum(r => r.Activity + r.Adjustment + r.Activity13Period + r.Adjustment13Period));
        }

        /// <summary>
        /// Totals only the adjustments of each account in the period, the same way as the method
        /// above. An account with no register in the range has no key in the dictionary, so callers
        /// must treat a missing key as zero.
        /// </summary>
        public IDictionary<int, decimal> GetAdjustmentTotal(IUnitOfWork uow, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            return InPeriod(uow, accountIds, yearFrom, monthFrom, yearTo, monthTo)
                .GroupBy(r => r.AccountId)
                .ToDictionary(g => g.Key, g => g.Sum(r => r.Adjustment + r.Adjustment13Period));
        }

        public void RecalculateAccountRegisterHeader(IUnitOfWork uow, DateTime asOfDate)
        {
            // A header's register for a month is the sum of its child accounts' registers for that month; the headers
            // are worked out from the deepest level up, for the months up to the date.
            var context = (HuxleyDataContext)uow;
            // Every account is read once so that the header order and the child lists are worked
            // out in memory.
            var accounts = context.Set<Account>().ToList();
            var last = asOfDate.Year * 100 + asOfDate.Month;
            // Only registers up to the month of the date are summed or rewritten; later header
            // months are left as they are.
            var registers = Table(uow).AsEnumerable().Where(r => r.Year * 100 + r.Month <= last).ToList();
            foreach (var header in accounts.Where(a => a.IsHeader).OrderByDescending(a => a.ChartLevel))
            {
                var childIds = accounts.Where(a => a.ParentPtr == header.RecordID).Select(a => a.RecordID).ToList();
                // A month is rewritten only where some child has a register for it; a header month
                // that no child has keeps its old amounts.
                foreach (var period in registers.Where(r => childIds.Contains(r.AccountId)).GroupBy(r => new { r.Year, r.Month }).ToList())
                {
                    var headerRegister = registers.FirstOrDefault(r => r.AccountId == header.RecordID && r.Year == period.Key.Year && r.Month == period.Key.Month);
                    if (headerRegister == null)
                    {
                        headerRegister = new AccountRegister(header.RecordID, period.Key.Year, period.Key.Month);
                        Table(uow).InsertOnSubmit(headerRegister);
                        // The new row joins the in-memory list so that a header on a shallower
                        // level, handled later, sums it too. For example, children of 100 and 50
                        // for July give a July header of 150, which then counts toward its own
                        // parent's July.
                        registers.Add(headerRegister);
                    }
                    // The sums replace the header's amounts rather than add to them, so running
                    // this again gives the same result.
                    headerRegister.Activity = period.Sum(r => r.Activity);
                    headerRegister.Adjustment = period.Sum(r => r.Adjustment);
                    headerRegister.Activity13Period = period.Sum(r => r.Activity13Period);
                    headerRegister.Adjustment13Period = period.Sum(r => r.Adjustment13Period);
                }
            }
        }

        /// <summary>
        /// The rows are summed in memory; an account with no registers sums to 0 and so reads as
        /// zero.
        /// </summary>
        public bool IsAccountRegisterTotalZero(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Where(r => r.AccountId == accountId).AsEnumerable()
                .Sum(r => r.Activity + r.Adjustment + r.Activity13Period + r.Adjustment13Period) == 0m;
        }

        public IEnumerable<PeriodActivity> CalculateCurrentEarningsForAccountRegisters(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // The earnings of each month: the activity of the detail income accounts less that of the detail cost of
            // sales and expense accounts.
            var context = (HuxleyDataContext)uow;
            // Maps each detail profit-and-loss account to whether it is a credit account;
            // IsProfitAndLossAccount is checked after AsEnumerable, so it is worked out in memory.
            var profitAndLoss = context.Set<Account>().Where(a => !a.IsHeader).AsEnumerable().Where(a => a.IsProfitAndLossAccount).ToDictionary(a => a.RecordID, a => a.IsCredit);
            // A credit account's activity is added and a debit account's is taken away: income of
            // 500 and expense of 200 in a month give earnings of 300. Months with no registers are
            // missing from the result.
            return InPeriod(uow, profitAndLoss.Keys, yearFrom, monthFrom, yearTo, monthTo)
                .GroupBy(r => new { r.Year, r.Month })
                .Select(g => new PeriodActivity
                {
                    Year = g.Key.Year,
                    Month = g.Key.Month,
                    Activity = g.Sum(r => profitAndLoss[r.AccountId] ? r.Activity : -r.Activity),
                    Activity13Period = g.Sum(r => profitAndLoss[r.AccountId] ? r.Activity13Period : -r.Activity13Period)
                })
                .OrderBy(p => p.Year).ThenBy(p => p.Month)
                .ToList();
        }
        /// <summary>
        /// The expression that matches the one register of a key, by account, year and month.
        /// </summary>
        protected override Expression<Func<AccountRegister, bool>> KeyFilter(AccountRegisterKey key)
        {
            return e => e.AccountId == key.AccountId && e.Year == key.Year && e.Month == key.Month;
        }


        /// <summary>
        /// Gives every account of the target hierarchy a register, with default amounts, for each
        /// month in which the source account has one. The anonymous year-and-month values compare
        /// by value, so Contains finds a month that already exists.
        /// </summary>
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
                // A missing row for the month is created, so the amounts are added to zero.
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
                // The unit count is changed only when the activity has one; a row without a count
                // starts from 0, so 3 units on an empty row give 3.
                if (activity.UnitCount != null)
                {
                    row.UnitCount = (row.UnitCount ?? 0m) + activity.UnitCount;
                }
            }
        }

        /// <summary>
        /// Account ids are filtered in the query and the month range in memory. For example, from
        /// 2023/7 to 2024/6 gives 202307 to 202406, so December 2023 (202312) is in range and July
        /// 2024 (202407) is not.
        /// </summary>
        private List<AccountRegister> InPeriod(IUnitOfWork uow, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            var ids = accountIds.ToList();
            var from = yearFrom * 100 + monthFrom;
            var to = yearTo * 100 + monthTo;
            return Table(uow).Where(r => ids.Contains(r.AccountId)).AsEnumerable()
                .Where(r => r.Year * 100 + r.Month >= from && r.Year * 100 + r.Month <= to).ToList();
        }
    }
}
