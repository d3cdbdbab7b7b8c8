/*
 * Posts amounts into account balances, monthly registers and opening balances across an account
 * hierarchy, and merges one account's financial data into another's. Repositories are resolved
 * from the company file's repository factory on first use and cached in fields, unless the
 * internal constructor supplies them. Posting starts at a given account and climbs through its
 * parents, flipping the sign wherever an account's credit/debit side differs from the amount's
 * side. Balance and register rows are obtained through the unit of work's Memoizer, keyed by
 * session and account (and period). Profit and loss postings are also carried into the
 * current-year earnings account, and opening balance changes are offset in the historical
 * balancing account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Resources;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.Dapper;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.Services.Accounting.EntityFinancial
{
	/// <summary>
	/// Handles the business logic around the ISAPIAccountFinancialService interface 
	/// </summary>
	[RegisterProfiledType(typeof(ISAPIAccountFinancialService))]
	public class AccountFinancialService : Service, ISAPIAccountFinancialService
    {
        /// <summary>
        /// Each repository field stays null until its property is first read, which then fills it
        /// from the factory. The internal constructor can preset three of them.
        /// </summary>
        private IAccountRepository _accountRepository;
        private IAccountBalanceRepository _accountBalanceRepository;
        private IAccountBalanceForeignRepository _accountBalanceForeignRepository;
        private IAccountBudgetRepository _accountBudgetRepository;
        private IAccountRegisterRepository _accountRegisterRepository;

		/// <summary>
		///  initializes the new Service with cf, sets the Account Interface Reference
		/// </summary>
		/// <param name="cf"> instance of Company File Object</param>      
        public AccountFinancialService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Takes the account, balance and foreign balance repositories directly instead of
        /// resolving them from the factory. The budget and register repositories are still resolved
        /// lazily through their properties.
        /// </summary>
        internal AccountFinancialService(ICompanyFile cf, IAccountRepository accountRepository, IAccountBalanceRepository accountBalanceRepository, IAccountBalanceForeignRepository accountBalanceForeignRepository)
            : base(cf)
		{
            _accountRepository = accountRepository;
            _accountBalanceRepository = accountBalanceRepository;
            _accountBalanceForeignRepository = accountBalanceForeignRepository;
		}

        protected IAccountRepository AccountRepository
		{
		    get
		    {
                // The factory is only called when the field is null, and its result is cached for
                // later reads. The cast throws InvalidCastException if the factory returns
                // something that is not an IAccountRepository.
                return _accountRepository ?? (_accountRepository = (IAccountRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>());
		    }
		}

        protected IAccountBalanceRepository AccountBalanceRepository
        {
            get
            {
                // Same lazy resolve-and-cache pattern as AccountRepository, for the current
                // balance rows.
                return _accountBalanceRepository ?? (_accountBalanceRepository = (IAccountBalanceRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccountBalance>());
            }
        }

        protected IAccountBalanceForeignRepository AccountBalanceForeignRepository
        {
            get
            {
                // Same lazy resolve-and-cache pattern, for the per-currency balance rows.
                return _accountBalanceForeignRepository ?? (_accountBalanceForeignRepository = (IAccountBalanceForeignRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccountBalanceForeign>());
            }
        }


        /// <summary>
        ///     add the new amount to the balances
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="accountSummary"></param>
        /// <param name="amount"></param>
        /// <param name="amountForeign"></param>
        /// <param name="currencyId"></param>
        /// <param name="isCreditAmount"></param>
        /// <param name="eventDate"></param>
        /// <param name="is13Period"></param>
        /// <param name="updatePandLBalances"></param>
        public void UpdateAccountFinancialInfo(IDataSession dataSession, IAccountTreeNodeSummary accountSummary, decimal amount, decimal? amountForeign, int? currencyId, bool isCreditAmount, DateTime eventDate, bool is13Period, bool updatePandLBalances, decimal? unitCount)
        {
            // Current balances change for balance-sheet accounts on every call, but for profit and
            // loss accounts only when updatePandLBalances is true. The register is set below in
            // both cases.
            if (updatePandLBalances || !accountSummary.IsProfitAndLossAccount)
            {
                // Add the earnings to the balances of the ancestor accounts
                AddToAccountCurrentBalance(dataSession, accountSummary, amount, amountForeign, currencyId, isCreditAmount, true);
            }

            // Set the register for the account.
            SetRegister(dataSession, accountSummary, eventDate, amount, isCreditAmount, is13Period, unitCount);

            // The earnings account's postings pass no foreign amount or currency, so only its
            // local balance changes. Its own parent chain is updated as well, because both calls
            // climb from the node they are given.
            if (accountSummary.IsProfitAndLossAccount)
            {
                // Also add earnings for the CurrentEarningsAccount so that it will always match CYEarnings - prev year earnings.
                var currentEarningsSummary = accountSummary.GetDefaultAccountBySettingType(DefaultAccountSettingType.CurrentYearEarningsAccount);

                // Add the earnings to the balances of the ancestor accounts
                AddToAccountCurrentBalance(dataSession, currentEarningsSummary, amount, null, null, isCreditAmount, true);

                // The earnings register is always posted to the normal register; the caller's
                // is13Period flag applies only to the account itself.
                SetRegister(dataSession, currentEarningsSummary, eventDate, amount, isCreditAmount, false, null); //register for CurrentEarnings should never include is13Period
            }
        }

        #region Public Methods

        public ISAPIAccountBalanceForeign GetAccountBalanceForeignByAccountIdAndCurrencyId(int accountId, int currencyId)
        {
            // The unit of work is disposed when the method returns, so the result is loaded while
            // it is still open.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                // SingleOrDefault returns null when the account has no row for the currency, and
                // throws InvalidOperationException if it has more than one.
                return AccountBalanceForeignRepository.GetItemByAccountId(unitOfWork, accountId).SingleOrDefault(_ => _.ForeignCurrencyId == currencyId);
            }
        }

        public List<ISAPIAccountBalanceForeign> GetAccountBalanceForeignByAccountId(int accountId)
        {
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList forces the rows to be read before the unit of work is disposed at the end
                // of the using block.
                return AccountBalanceForeignRepository.GetItemByAccountId(unitOfWork, accountId).ToList();
            }
        }

        public ISAPIAccountBalance GetAccountBalanceByAccountId(int accountId)
        {
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                // Returns the account's single balance row loaded in a short-lived unit of work,
                // separate from any caller's data session.
                return AccountBalanceRepository.GetItemByAccountId(unitOfWork, accountId);
            }
        }

        /// <summary>
        /// Move the <paramref name="amount"/> up the summary accounts hierarchy.
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="accountSummary"></param>
        /// <param name="amount"></param>
        /// <param name="amountForeign"></param>
        /// <param name="currencyId"></param>
        /// <param name="isCreditAmount"></param>
        /// <param name="pushChangeToTop"></param>
        public void AddToAccountCurrentBalance(IDataSession dataSession, IAccountTreeNodeSummary accountSummary,
            decimal amount, decimal? amountForeign, int? currencyId, bool isCreditAmount, bool pushChangeToTop)
        {
            // The walk stops at the first null or unsaved node, so an unsaved starting account
            // receives nothing. Example: posting 100 as a credit (isCreditAmount true) to a
            // debit-side account gives sameDirection false and localAmount -100; a credit-side
            // parent then gets +100.
            while (accountSummary != null && !accountSummary.Id.IsNew())
            {
                var accountId = accountSummary.Id;
                var accountBalance = GetAccountBalanceOnceWithinDataContext(dataSession, accountId);

                var sameDirection = (accountSummary.IsCredit == isCreditAmount);
                var localAmount = sameDirection ? amount : -amount;

                // The change is made on the balance object obtained through the session's
                // Memoizer. This method issues no separate Update call for it.
                accountBalance.CurrentBalance += localAmount;

                // Determine what is in foreign
                // Should never happen but if not currency specified then it isn't a foreign amount
                if (currencyId != null && amountForeign != null)
                {
                    // The foreign amount takes the same sign flip as the local amount at this
                    // level.
                    var foreignAmount = sameDirection ? amountForeign.Value : -amountForeign.Value;
                    // Foreign-currency accounts keep their foreign total on their own balance row,
                    // with no per-currency row.
                    if (accountSummary.IsForeignCurrency)
                    {
                        accountBalance.CurrentBalanceForeign += foreignAmount;
                    }
                    else
                    {
                        // For local-currency accounts, only the cash-on-hand and system default
                        // accounts keep per-currency rows. Both settings are looked up again on
                        // every pass of the loop. SingleOrDefault throws if a setting type appears
                        // more than once.
                        var foreignCashDefaultAccountSetting = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().SingleOrDefault(a => a.SettingType == DefaultAccountSettingType.CashOnHand);
                        var systemDefaultAccountSetting = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().SingleOrDefault(a => a.SettingType == DefaultAccountSettingType.SystemAccount);

                        // A missing setting yields a null AccountId, which never equals the int
                        // accountId, so that branch is skipped.
                        if (systemDefaultAccountSetting?.AccountId == accountId || foreignCashDefaultAccountSetting?.AccountId == accountId)
                        {
                            // The caller's data session is cast to IUnitOfWork to read existing
                            // foreign rows within the same session.
                            var accountBalanceForeign = AccountBalanceForeignRepository.GetItemByAccountId((IUnitOfWork)dataSession, accountId).SingleOrDefault(_ => _.ForeignCurrencyId == currencyId.Value);
                            if (accountBalanceForeign == null)
                            {
                                // Need to add the record once
                                using (var updateDataSession = CompanyFile.GetSummaryDataSession(false))
                                {
                                    var newAccountBalanceForeign = AccountBalanceForeignRepository.GetNewItem();
                                    newAccountBalanceForeign.AccountId = accountSummary.Id;
                                    newAccountBalanceForeign.ForeignCurrencyId = currencyId.Value;
                                    newAccountBalanceForeign.CurrentBalanceLocal = localAmount;
                                    newAccountBalanceForeign.CurrentBalanceForeign = foreignAmount;

                                    AccountBalanceForeignRepository.Insert(updateDataSession,
                                        newAccountBalanceForeign);

                                    updateDataSession.SubmitChanges();
                                }
                            }
                            else
                            {
                                // update it
                                accountBalanceForeign.CurrentBalanceLocal += localAmount;
                                accountBalanceForeign.CurrentBalanceForeign += foreignAmount;
                                // Existing rows are updated through the caller's session instead,
                                // so they are saved with the rest of that session's changes.
                                AccountBalanceForeignRepository.Update((IUnitOfWork)dataSession, accountBalanceForeign);
                            }
                        }
                    }
                }

                // With pushChangeToTop false the loop ends after the starting account, so only
                // that account changes.
                accountSummary = pushChangeToTop ? accountSummary.ParentAccount : null;
            }
        }

        /// <summary>
        /// Move the <paramref name="amount"/> up the summary accounts hierarchy.
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="acct"></param>
        /// <param name="amount"></param>
        /// <param name="pushChangeToTop"></param>
        public void AddToAccountCurrentBalance(IDataSession dataSession, IAccount acct,
            decimal amount, decimal? amountForeign, bool isCreditAmount, bool pushChangeToTop)
        {
            // This overload climbs by loading each parent through ParentAccountId from the
            // repository, instead of following tree-node references.
            var currentAccount = acct;

            while (currentAccount != null)
            {
                // Unsaved accounts are skipped, but the climb still continues to their parent. The
                // summary-node overload stops at an unsaved node instead.
                if (!currentAccount.Id.IsNew())
                {
                    var accountBalance = GetAccountBalanceOnceWithinDataContext(dataSession, currentAccount.Id);

                    // it is the same as before
                    var sameDirection = (currentAccount.IsCredit == isCreditAmount);

                    var localAmount = sameDirection ? amount : -amount;
                    accountBalance.CurrentBalance += localAmount;

                    if (amountForeign != null)
                    {
                        // Only accounts with a ForeignCurrencyId get the foreign amount, and it
                        // goes on their own balance row. This overload writes no per-currency
                        // rows.
                        if (currentAccount.ForeignCurrencyId != null)
                        {
                            var foreignAmount = sameDirection ? amountForeign.Value : -amountForeign.Value;
                            accountBalance.CurrentBalanceForeign += foreignAmount;
                        }
                    }
                }

                // The climb ends at the root, where ParentAccountId is null, or right away when
                // pushChangeToTop is false.
                currentAccount = pushChangeToTop && currentAccount.ParentAccountId != null
                                     ? AccountRepository.GetItemById((IUnitOfWork)dataSession, currentAccount.ParentAccountId.Value, false)
                                     : null;
            }
        }

        /// <summary>
        ///     this method performs differently whether liability or asset type account is being updated.
        ///     ASSET : gets the  current    earnings account balance and adds the opening balance to it.
        ///     LIABILITY : updates the partners capital  by subtracting the opening balance from it.
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="account"></param>
        /// <param name="amount"></param>
        /// <param name="amountForeign"></param>
        /// <param name="pushChangeToTop">should every cancel account updated? returns true if yes; false if no.</param>
        public void OnOpeningBalanceUpdate(IDataSession dataSession, IAccount account, decimal amount, decimal amountForeign, bool pushChangeToTop)
        {
            //for the current account
            AddToAccountCurrentBalance(dataSession, account, amount, amountForeign, account.IsCredit, pushChangeToTop);

            // Only the current balances and the parents' opening balances change here. The
            // account's own opening balance is not touched in this method.
            if (pushChangeToTop)
            {
                // The account's own IsCredit is passed as the direction, so the amount applies to
                // each parent in the account's own sense.
                AddToParentOpeningBalance(dataSession, account, amount, account.IsCredit, true);
            }

            if (account.IsProfitAndLossAccount)
            {
                // The earnings account lookup may return null when no earnings account is set, and
                // then nothing is posted to it.
                var currentEarningsAccount = GetEquityAccountCurrentEarnings(dataSession);
                // A null earnings account makes the loop in the IAccount overload end at once. The
                // earnings opening balance takes the sign of the posted account's side, whatever
                // the earnings account's own side is. Example: amount 50 on a debit-side P&L
                // account gives the earnings opening balance -50.
                AddToAccountCurrentBalance(dataSession, currentEarningsAccount, amount, null, account.IsCredit, pushChangeToTop);
                if (currentEarningsAccount != null)
                    currentEarningsAccount.OpeningBalance.Value += account.IsCredit ? amount : -amount;
            }

            // The historical balancing account gets the opposite entry: the current balance is
            // posted with the reverse direction and the opening balance with the reverse sign.
            // Example: amount 200 on a credit-side account posts 200 as a debit and changes that
            // account's opening balance by -200.
            var historicalBalancingAccount = GetEquityHistoricalBalancing(dataSession);
            if (historicalBalancingAccount != null)
            {
                AddToAccountCurrentBalance(dataSession, historicalBalancingAccount, amount, null, !account.IsCredit, pushChangeToTop);
                historicalBalancingAccount.OpeningBalance.Value += account.IsCredit ? -amount : amount;
            }
        }
              
        /// <summary>
        ///     This method recursively updates the the HierarchyNode presented by the <paramref name="account"/> parameter,
        ///     when it needs to be updated.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="amount"></param>
        /// <param name="isCreditAmount"></param>
        /// <param name="pushChangeToTop"></param>
        /// <exception cref="HuxleyDataException">
        ///     if the parent hierarchy node is not found in the database raise this exception.
        /// </exception>
        public void AddToParentOpeningBalance(IDataSession dataSession, IAccount account, decimal amount, bool isCreditAmount, bool pushChangeToTop)
        {
            // An account with no parent needs no opening balance roll-up, so nothing happens.
            if (account.ParentAccountId != null)
            {
                var parentUpdated = AccountRepository.GetItemById((IUnitOfWork)dataSession, account.ParentAccountId.Value);
                if (parentUpdated != null)
                {
                    // Recursion reaches the root before any update runs, so ancestors are updated
                    // top-down as the calls unwind. Example: for chain A→B→C, starting at A
                    // updates C first, then B. A is never updated here.
                    if (pushChangeToTop)
                        AddToParentOpeningBalance(dataSession, parentUpdated, amount, isCreditAmount, true);

                    parentUpdated.AddToOpenBalance(amount, isCreditAmount);
                    AccountRepository.Update((IUnitOfWork)dataSession, parentUpdated);
                }
                else
                { // Invalid Parent Account.
                    // A parent id that does not resolve stops the whole roll-up with an exception
                    // carrying that id. Ancestors above it were never loaded, because the
                    // recursion had not reached them.
                    throw new HuxleyDataException(ExceptionCodes.InvalidDataOnUpdate, "Parent Account Not Found", account.ParentAccountId);
                }
            }
        }

        /// <summary>
        /// Retrieve Current earnings account from database.
        /// </summary>
        /// <param name="dataSession"></param>
        /// <returns>Current earnings account</returns>
        private ISAPIAccount GetEquityAccountCurrentEarnings(IDataSession dataSession)
        {
            // Reads the default account settings within the caller's session and takes the first
            // current-year earnings entry.
            var defaultAccount = ((ISAPIDefaultAccountSettingsService)CompanyFile.DefaultAccountSettingsService).GetDefaultAccounts(dataSession).FirstOrDefault(a => a.SettingType == DefaultAccountSettingType.CurrentYearEarningsAccount);
            if (defaultAccount.AccountId != null)
            {
                var accountId = defaultAccount.AccountId.Value;
                return AccountRepository.GetItemById((IUnitOfWork)dataSession, accountId);
            }
            // Returns null when that setting has no account assigned. OnOpeningBalanceUpdate then
            // posts nothing to it.
            return null;
        }

        /// <summary>
        ///  Revised - updates the HistoricalBalancing account (SYSTEM_ACCOUNT) to eliminate the creation of 
        ///  an out of balance Opening Balance issue.  
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="balance"></param>
        public void UpdateEquityHistoricalBalance(IDataSession dataSession, decimal balance)
        {
            // Moves the historical balancing account's opening balance to the target by posting
            // only the difference. Example: opening 300 and balance 250 give a difference of -50;
            // the current balance moves by -50 up its parents and the opening balance becomes 250.
            var account = GetEquityHistoricalBalancing(dataSession);

            if (account != null)
            {
                var difference = balance - account.OpeningBalance.Value;

                if (difference == decimal.Zero) return; // Nothing to do !!

                // Passing the account's own IsCredit makes the difference apply unflipped to this
                // account. Parents flip it only where their side differs.
                AddToAccountCurrentBalance(dataSession, account, difference, null, account.IsCredit, true);
                account.OpeningBalance.Value += difference;
            }
        }

        /// <summary>
        /// Retrieves the Historical Balancing Account
        /// </summary>
        /// <param name="dataSession"></param>
        /// <returns>Historical Balancing Account</returns>
        private ISAPIAccount GetEquityHistoricalBalancing(IDataSession dataSession)
        {
            // Same lookup as the earnings account, using the historical balancing setting type.
            var systemAccount = ((ISAPIDefaultAccountSettingsService)CompanyFile.DefaultAccountSettingsService).GetDefaultAccounts(dataSession).FirstOrDefault(a => a.SettingType == DefaultAccountSettingType.HistoricalBalancingAccount);
            if (systemAccount.AccountId != null)
            {
                var accountId = systemAccount.AccountId.Value;
                return AccountRepository.GetItemById((IUnitOfWork)dataSession, accountId);
            }
            return null;
        }

        /// <summary>
        /// Always climbs from the node to the root, with no pushChangeToTop option. It adds to each
        /// level's register for the event date's year and month. The register row is obtained
        /// through the Memoizer, keyed by session, account, year and month.
        /// </summary>
        private void SetRegister(IDataSession ds, IAccountTreeNodeSummary accountSummary, DateTime date, decimal amount, bool isCreditAmount, bool is13Period, decimal? unitCount)
        {
            // Loop through all of the accounts and save.
            while (accountSummary != null && !accountSummary.Id.IsNew())
            {
                var sameDirection = (accountSummary.IsCredit == isCreditAmount);

                // Update for the Account register.
                var localAmount = sameDirection ? amount : -amount;

                var accountRegister = GetAccountRegisterOnceWithinDataContext(ds, accountSummary.Id, date.Year, date.Month);

                // is13Period selects the 13th-period register instead of the ordinary one for
                // every level in the chain.
                var register = (ISAPIDecimalRegister)(is13Period ? accountRegister.Register13Period : accountRegister.Register);
                register.AddActivity( localAmount );
                if (unitCount != null)
                {
                    var reg = (AccountRegister)accountRegister;
                    // The unit count starts from the first non-null value and then accumulates.
                    // Unlike the amount, it is not flipped by credit/debit side. The cast requires
                    // the register to be the concrete AccountRegister.
                    reg.UnitCount = reg.UnitCount == null ? unitCount : reg.UnitCount + unitCount;
                }
                // Each level's register is passed to Update in the caller's session as the walk
                // proceeds.
                AccountRegisterRepository.Update((IUnitOfWork)ds, accountRegister);

                accountSummary = accountSummary.ParentAccount;
            }
        }

    #endregion
        #region Combine Account Data Methods
        /// <summary>
        /// Moves the secondary account's opening balance, current balance, budgets and monthly
        /// activity onto the primary account. Each value is added along the primary hierarchy and
        /// its negation along the secondary hierarchy. Amounts are read with Dapper queries on the
        /// data context's own connection.
        /// </summary>
        public void CombineAccounts(IDataSession ds, IAccountPair accountPair)
        {
            // The session must be a HuxleyDataContext; any other IDataSession makes this cast
            // throw InvalidCastException.
            var sql = (HuxleyDataContext)ds;

            var conn = sql.Connection;

            var embeddedSql = SqlEmbeddedQueries.Init(conn);

            //get the primary account's level4 account id and its parents.
            var ancestory = conn.Query<AccountHierarchy>(embeddedSql.Select_Hierarchy_Query, new { accountPair.PrimaryAccountId, accountPair.SecondaryAccountId }).ToList();
            // Single throws unless the hierarchy query returns exactly one row for each account
            // id.
            var primaryHierarchy = ancestory.Single(a => a.Level4AccountId == accountPair.PrimaryAccountId);
            var secondaryHierarchy = ancestory.Single(a => a.Level4AccountId == accountPair.SecondaryAccountId);

            var openingBalance = conn.Query<decimal>(embeddedSql.Secondary_Opening_Balance_Query, new { accountPair.SecondaryAccountId }).Single();
            AccountRepository.UpdateOpeningBalances(sql, primaryHierarchy, openingBalance);
            // Example: an opening balance of 120 adds 120 along the primary chain and -120 along
            // the secondary chain.
            AccountRepository.UpdateOpeningBalances(sql, secondaryHierarchy, openingBalance * -1);

            var currentBalance = conn.Query<decimal>(embeddedSql.Secondary_Current_Balance_Query, new { accountPair.SecondaryAccountId }).Single();
            AccountBalanceRepository.UpdateAccountCurrentBalances(sql, primaryHierarchy, currentBalance);
            AccountBalanceRepository.UpdateAccountCurrentBalances(sql, secondaryHierarchy, currentBalance * -1);

            // Budget rows for periods the primary lacks are inserted before the secondary's budget
            // amounts are read and applied.
            AccountBudgetRepository.InsertDefaultRecordsForMissingPeriods(sql, accountPair.SecondaryAccountId, accountPair.PrimaryAccountId);
            var budgets = conn.Query<BudgetSummary>(embeddedSql.Secondary_Budget_Amount_Query,new { accountPair.SecondaryAccountId });
            foreach (var budget in budgets)
            {
                // Each period's budget is added to the primary account, and its Contra (negated
                // copy) to the secondary. Only the two accounts are passed here, not their
                // hierarchies.
                AccountBudgetRepository.UpdateAccountBudgets(sql, accountPair.PrimaryAccountId, budget);
                AccountBudgetRepository.UpdateAccountBudgets(sql, accountPair.SecondaryAccountId, budget.Contra);
            }

            // The register rows take the whole primary hierarchy, unlike the budget insert above,
            // which takes only the primary account id.
            AccountRegisterRepository.InsertDefaultRecordsForMissingPeriods(sql, accountPair.SecondaryAccountId, primaryHierarchy);
            var activities = conn.Query<ActivitySummary>(embeddedSql.Secondary_Activity_Query, new { accountPair.SecondaryAccountId });
            foreach (var activity in activities)
            {
                // Each month's activity goes to the primary hierarchy, and the negated copy to the
                // secondary hierarchy.
                AccountRegisterRepository.UpdateAccountRegisters(sql, primaryHierarchy, activity);
                AccountRegisterRepository.UpdateAccountRegisters(sql, secondaryHierarchy, activity.Contra);
            }
        }

        /// <summary>
        /// Row shape for the budget query. Contra returns a new copy for the same period with
        /// Amount negated, and a null Amount stays null. Example: Amount 40 gives -40.
        /// </summary>
        public class BudgetSummary : IBudgetSummary
        {
            public int Year { get; set; }
            public int Month { get; set; }
            public decimal? Amount { get; set; }

            public BudgetSummary Contra
            {
                get
                {
                    var broadside = new BudgetSummary()
                    {
                        Year = Year,
                        Month = Month
                    };
                    broadside.Amount = Amount == null ? default(decimal?) : -1 * Amount;
                    return broadside;
                }
            }
        }

        /// <summary>
        /// Row shape for the activity query. Contra negates each nullable field on its own, leaving
        /// nulls as null, including UnitCount.
        /// </summary>
        public class ActivitySummary : IActivitySummary
        {
            public int Year { get; set; }
            public int Month { get; set; }
            public decimal? Activity { get; set; }
            public decimal? Adjustment { get; set; }
            public decimal? Activity13Period { get; set; }
            public decimal? Adjustment13Period { get; set; }
            public decimal? UnitCount { get; set; }

            public ActivitySummary Contra
            {
                get
                {
                    var broadside = new ActivitySummary
                    {
                        Year = Year,
                        Month = Month
                    };
                    broadside.Activity = Activity == null ? default(decimal?) : -1 * Activity;
                    broadside.Adjustment = Adjustment == null ? default(decimal?) : -1 * Adjustment;
                    broadside.Activity13Period = Activity13Period == null ? default(decimal?) : -1 * Activity13Period;
                    broadside.Adjustment13Period = Adjustment13Period == null ? default(decimal?) : -1 * Adjustment13Period;
                    broadside.UnitCount = UnitCount == null ? default(decimal?) : -1 * UnitCount;
                    return broadside;
                }
            }
        }
    
        /// <summary>
        /// Row shape for the hierarchy query. Enumeration yields account ids from level 4 upward
        /// and skips empty levels. Example: Level4 10, Level3 null, Level2 5, Level1 1 yields 10,
        /// 5, 1.
        /// </summary>
        public class AccountHierarchy:IAccountHierarchy
        {
            public int Level4AccountId { get; set; }
            public int? Level3AccountId { get; set; }
            public int? Level2AccountId { get; set; }
            public int? Level1AccountId { get; set; }

            public IEnumerator<int> GetEnumerator()
            {
                yield return Level4AccountId;
                if (Level3AccountId.HasValue)
                    yield return Level3AccountId.Value;
                if (Level2AccountId.HasValue)
                    yield return Level2AccountId.Value;
                if (Level1AccountId.HasValue)
                    yield return Level1AccountId.Value;
            }

            /// <summary>
            /// The non-generic enumerator forwards to the typed one, so both yield the same
            /// sequence.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
        #endregion

        /// <summary>
        /// Lazily resolved and cached like the other repositories. No constructor presets it, so it
        /// always comes from the factory.
        /// </summary>
        private IAccountBudgetRepository AccountBudgetRepository
        {
            get
            {
                return _accountBudgetRepository ?? (_accountBudgetRepository = (IAccountBudgetRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccountBudget>());
            }
        }

        private IAccountRegisterRepository AccountRegisterRepository
        {
            get
            {
                return _accountRegisterRepository ?? (_accountRegisterRepository = (IAccountRegisterRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccountRegister>());
            }
        }

        /// <summary>
        /// Hands GetAccountBalance and the session and account id to the unit of work's
        /// Memoizer.GetOrAddResult. Both AddToAccountCurrentBalance overloads obtain balance rows
        /// only through this method.
        /// </summary>
        private ISAPIAccountBalance GetAccountBalanceOnceWithinDataContext(IDataSession ds, int accountId)
        {
            return ((IUnitOfWork)ds).Memoizer.GetOrAddResult<IDataSession, int, ISAPIAccountBalance>(GetAccountBalance, ds, accountId);
        }

        private ISAPIAccountBalance GetAccountBalance(IDataSession ds, int accountId)
        {
            return AccountBalanceRepository.GetItemByAccountId((IUnitOfWork)ds, accountId);
        }

        private ISAPIAccountRegister GetAccountRegisterOnceWithinDataContext(IDataSession ds, int accountId, int year, int month)
        {
            return ((IUnitOfWork)ds).Memoizer.GetOrAddResult<IDataSession, int, int, int, ISAPIAccountRegister>(GetAccountRegister, ds, accountId, year, month);
        }

        /// <summary>
        /// Builds the register key from account, year and month, and loads the row through the
        /// caller's unit of work.
        /// </summary>
        private ISAPIAccountRegister GetAccountRegister(IDataSession ds, int accountId, int year, int month)
        {
            var accountRegisterKey = new AccountRegisterKey(accountId, year, month);

            return AccountRegisterRepository.GetItemByKey((IUnitOfWork)ds, accountRegisterKey);
        }
    }
}
