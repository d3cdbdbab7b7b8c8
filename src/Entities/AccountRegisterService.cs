/*
 * Reads and totals account register rows, each identified by account id, year and month and
 * holding two registers, Register and Register13Period. The public query methods build an
 * AccountRegisterQuery from criteria and pass it to the repository. They either return the rows or
 * sum them in memory through the two private helpers. Every repository call casts Repository to
 * IAccountRegisterRepository and the data session to IUnitOfWork, so callers must supply a session
 * that is a unit of work. The class also checks the account assignment on new rows and rebuilds
 * the current earnings registers for the fiscal year after the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ExportFunctions;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries.AccountRegister;
using VALNEVIK.Huxley.Core.Context;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries.AccountRegister;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValueObjects;
using AccountRegisterKey = VALNEVIK.Huxley.API.Services.Entities.AccountRegisterKey;
using IAccountRegister = VALNEVIK.Huxley.API.Entities.IAccountRegister;
using ISAPIAccountRegister = VALNEVIK.Huxley.Services.API.Entities.ISAPIAccountRegister;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Provides the service for retrieving <see cref="IAccountRegister"/> objects.
    /// </summary>
    [RegisterProfiledType(typeof(IAccountRegisterService), ProductCode.All | ProductCode.ClientLite, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntAccountRegisterService))]
    public class AccountRegisterService : PeriodicValueService<IAccountRegister, ISAPIAccountRegister, AccountRegisterKey>, ISAPIAccountRegisterService, IIntAccountRegisterService, IAccountRegisterService
    {
        /// <summary>
        /// Initialises a new instance of <see cref="AccountRegisterService"/>.
        /// </summary>
        /// <param name="cf">A valid reference to an active company file.</param>
        public AccountRegisterService(ICompanyFile cf) : base(cf)
        {
        }

        /// <inheritdoc />
        public IEnumerable<IAccountRegister> GetItemsByAccountId(IDataSession ds, int accountId)
        {
            // Only an account criterion is added, so rows for every period of that account are
            // returned.
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));

            var accountRegisters = ((IAccountRegisterRepository)Repository).GetItems((IUnitOfWork)ds, query);
            // Cast converts each row as the sequence is enumerated, not here.
            return accountRegisters.Cast<IAccountRegister>();
        }

        /// <inheritdoc />
        public IEnumerable<IAccountRegister> GetItemsByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));
            // The range is given as separate year and month pairs, so no day or time part takes
            // part in the filter.
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));

            var accountRegisters = ((IAccountRegisterRepository)Repository).GetItems((IUnitOfWork)ds, query);
            return accountRegisters.Cast<IAccountRegister>();
        }

        /// <inheritdoc />
        public decimal GetActivityTotalByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));

            // Totals are computed in memory by the private helper from every matching row, not by
            // the repository.
            return GetActivityAdjustmentTotal(query, ds);
        }

        /// <inheritdoc />
        public decimal GetLocalCurrencyActivityTotalByDateRange(IDataSession ds, int accountId, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));
            query.Add(new RegistersBetweenDateRangeCriterion(yearFrom, monthFrom, yearTo, monthTo));

            // This builds the same query as GetActivityTotalByDateRange and uses the same helper,
            // so it returns the summed activity of both registers.
            return GetActivityAdjustmentTotal(query, ds);
        }

        /// <inheritdoc />
        public decimal GetActivityAdjustmentTotal(IDataSession ds, int accountId)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));

            // The call binds to the private overload because the first argument is an executable
            // query, not a data session.
            return GetActivityAdjustmentTotal(query, ds);
        }

        /// <inheritdoc />
        public decimal GetValueTotal(IDataSession ds, int accountId)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));

            // Unlike the activity totals, this sums the registers' Value rather than their
            // Activity.
            return GetValueTotal(query, ds);
        }

        /// <inheritdoc />
        public decimal GetLocalCurrencyActivityTotal(IDataSession ds, int accountId)
        {
            var query = new AccountRegisterQuery();
            query.Add(new AccountIdCriterion(accountId));

            // Same query and helper as GetActivityAdjustmentTotal for one account, so both return
            // the same sum.
            return GetActivityAdjustmentTotal(query, ds);
        }

        /// <inheritdoc />
        public IDictionary<int, decimal> GetActivityAdjustmentTotal(IDataSession ds, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // For many accounts at once the totalling happens in the repository, and its
            // dictionary is returned unchanged.
            return ((IAccountRegisterRepository)Repository).GetActivityAdjustmentTotal((IUnitOfWork)ds, accountIds, yearFrom, monthFrom, yearTo, monthTo);
        }

        public IDictionary<int, decimal> GetAdjustmentTotal(IDataSession ds, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            // Same shape as the call above but to the repository's adjustment total.
            return ((IAccountRegisterRepository)Repository).GetAdjustmentTotal((IUnitOfWork)ds, accountIds, yearFrom, monthFrom, yearTo, monthTo);
        }

        /// <inheritdoc />
        public void RecalculateAccountRegisterHeader(IDataSession ds, DateTime asOfDate)
        {
            ((IAccountRegisterRepository)Repository).RecalculateAccountRegisterHeader((IUnitOfWork)ds, asOfDate);
        }

        /// <inheritdoc />
        public override IAccountRegister GetItemByKey(IAccountRegister item)
        {
            // Only AccountId, Year and Month of the given item form the key; its other fields play
            // no part in the lookup.
            return GetItemByKey(new AccountRegisterKey(item.AccountId, item.Year, item.Month));
        }

        /// <summary>
        /// Gets the activity/adjustment total.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="ds">A valid reference to an object that represents the data session (e.g. unit of work).</param>
        /// <returns>The Activity/Adjustment total.</returns>
        private decimal GetActivityAdjustmentTotal(IExecutableQuery<ISAPIAccountRegister> query, IDataSession ds)
        {
            var accountRegisters = ((IAccountRegisterRepository)Repository).GetItems((IUnitOfWork)ds, query);
            // Each row contributes its Register activity plus its 13th-period activity; for
            // example rows of (100 + 5) and (20 + 0) give 125. An empty result sums to 0.
            return accountRegisters.Sum(a => a.Register.Activity.Value + a.Register13Period.Activity.Value);
        }

        /// <summary>
        /// Gets the value total.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="ds">A valid reference to an object that represents the data session (e.g. unit of work).</param>
        /// <returns>The value total.</returns>
        private decimal GetValueTotal(IExecutableQuery<ISAPIAccountRegister> query, IDataSession ds)
        {
            var accountRegisters = ((IAccountRegisterRepository)Repository).GetItems((IUnitOfWork)ds, query);
            // Same pattern as the activity total, using each register's Value.
            return accountRegisters.Sum(a => a.Register.Value.Value + a.Register13Period.Value.Value);
        }

        /// <summary>
        /// Sets the account id on a new register, or raises a validation exception when that is not
        /// allowed.
        /// </summary>
        private void SetAccountOnNewItem(int accountId, IAccountRegister item)
        {
            var validationResults = new List<IValidationResult>();

            // A row that already exists never has its account changed here.
            if (!item.IsNew)
            {
                validationResults.Add(new ValidationResult
                {
                    BusinessObject = item,
                    Code = ValidationCodes.DefaultAccountInformationIsOnlySetForFirstTimeAccountRegisters,
                    Severity = Severity.Information
                });
            }
            else if (!item.AccountId.IsNew() && item.AccountId != accountId)
            {
                // A new row whose account id is already set to a different account is also
                // refused.
                validationResults.Add(new ValidationResult
                {
                    BusinessObject = item,
                    Code = ValidationCodes.DefaultAccountsCannotBeChangedByEditingRegister,
                    Severity = Severity.Information
                });
            }

            if (validationResults.Any())
            {
                // The results are only Information severity, yet any result stops the assignment
                // by throwing.
                throw new HuxleyValidationException(validationResults);
            }

            ((ISAPIAccountRegister)item).AccountId = accountId;
        }

        #region set default account information for new AccountRegisters

        /// <inheritdoc />
        public IEnumerable<IAccountRegister> SetAccountOnNewItems(int accountId, IEnumerable<IAccountRegister> items)
        {
            foreach (var item in items)
            {
                // The first refused item throws, so items earlier in the sequence keep the account
                // id already set on them.
                SetAccountOnNewItem(accountId, item);
            }
            // The same sequence object is returned, so a lazily built sequence is enumerated again
            // by the caller.
            return items;
        }

        /// <inheritdoc />
        public bool IsAccountRegisterTotalZero(IDataSession ds, int accountId)
        {
            return ((IAccountRegisterRepository)Repository).IsAccountRegisterTotalZero((IUnitOfWork)ds, accountId);
        }

        /// <inheritdoc />
        public void CreateFutureEarningsAccountRegisters(IDataSession ds)
        {
            // The current earnings account comes from the default account settings, not from the
            // register data.
            var currentEarningsId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts()
                .FirstOrDefault(a => a.SettingType == DefaultAccountSettingType.CurrentEarnings);
            // A missing setting and a setting without an account id both end in the same data
            // exception.
            if (currentEarningsId == null || !currentEarningsId.AccountId.HasValue)
            {
                throw new HuxleyDataException(ExceptionCodes.IdNotFound, "Current Earnings account id not found");
            }

            var currentEarningsAccountId = currentEarningsId.AccountId.Value;
            var currentFiscalYear = CompanyFile.AccountingProperties.CurrentFiscalYear;
            var lastFiscalMonth = CompanyFile.AccountingProperties.LastFiscalMonth;

            // Example: fiscal year 2024 with last month 6 gives 1 June 2024, a from period of
            // (2024, 7) and a to period of (2025, 6). A last month outside 1 to 12 makes the
            // DateTime constructor throw.
            var periodFromDate = new DateTime(currentFiscalYear, lastFiscalMonth, 1);
            var fromDate = periodFromDate.AddMonths(1);
            var (yearFrom, monthFrom) = (fromDate.Year, fromDate.Month);
            var toDate = periodFromDate.AddYears(1);
            var (yearTo, monthTo) = (toDate.Year, toDate.Month);

            // The repository computes the expected activity per period; ToList fixes the result so
            // it is walked only once.
            var calculatedAccountRegisters = ((IAccountRegisterRepository)Repository).CalculateCurrentEarningsForAccountRegisters((IUnitOfWork)ds, yearFrom, monthFrom, yearTo, monthTo).ToList();

            if (!calculatedAccountRegisters.Any())
            {
                // With nothing calculated, no rows are read or written.
                return;
            }

            // Tracks whether any row was added or changed, so an unchanged set is not written
            // back.
            var accountRegisterHadChanges = false;
            // Existing current earnings rows in the same range are loaded once and matched in
            // memory by year and month.
            var allAccountRegisters = GetItemsByDateRange(ds, currentEarningsAccountId, yearFrom, monthFrom, yearTo, monthTo).ToList();

            foreach (var calculatedAccountRegister in calculatedAccountRegisters)
            {
                // The cast to the concrete AccountRegister lets found rows and newly built ones
                // share one variable.
                var existingAccountRegister = (AccountRegister)allAccountRegisters.FirstOrDefault(a =>
                    a.Year == calculatedAccountRegister.Year && a.Month == calculatedAccountRegister.Month);

                if (existingAccountRegister == null)
                {
                    accountRegisterHadChanges = true;
                    // A missing period gets a new row for the current earnings account, and it is
                    // added to the list so the later update includes it.
                    existingAccountRegister = new AccountRegister(currentEarningsAccountId, calculatedAccountRegister.Year, calculatedAccountRegister.Month);
                    allAccountRegisters.Add(existingAccountRegister);
                    ((ISAPIDecimalRegister)existingAccountRegister.Register).AddActivity(calculatedAccountRegister.Activity);
                    ((ISAPIDecimalRegister)existingAccountRegister.Register13Period).AddActivity(calculatedAccountRegister.Activity13Period);
                }
                else
                {
                    var register = (ISAPIDecimalRegister)existingAccountRegister.Register;
                    // Only a differing value is rewritten, so matching rows leave the change flag
                    // untouched.
                    if (register.Activity.Value != calculatedAccountRegister.Activity)
                    {
                        accountRegisterHadChanges = true;
                        register.AddActivity(-register.Activity.Value);
                        // AddActivity only adds, so the current amount is first reversed and then
                        // the calculated one added: 50 becomes 0, then 80.
                        register.AddActivity(calculatedAccountRegister.Activity);
                    }

                    var register13Period = (ISAPIDecimalRegister)existingAccountRegister.Register13Period;
                    // The 13th-period register is compared and corrected on its own, apart from
                    // the main register.
                    if (register13Period.Activity.Value != calculatedAccountRegister.Activity13Period)
                    {
                        accountRegisterHadChanges = true;
                        register13Period.AddActivity(-register13Period.Activity.Value);
                        register13Period.AddActivity(calculatedAccountRegister.Activity13Period);
                    }
                }
            }

            if (accountRegisterHadChanges)
            {
                // The whole list is passed, unchanged rows included, and the changes are then
                // submitted on the same unit of work.
                Update(ds, allAccountRegisters, true);
                ((IUnitOfWork)ds).SubmitChanges();
            }
        }
        #endregion
    }
}
