/*
 * Keeps prior-year earnings in step when journals dated before the start of the current financial
 * year are added, edited or deleted. For each such journal it nets the profit and loss lines
 * (credits positive, debits negative) and adds that amount to a system "End of Year Adjustment"
 * entry that debits current earnings and credits retained earnings, creating the entry when none
 * is found for the date. When the company has a profit split for the date, a "Profit/Loss
 * Distribution" entry moves the same amount from retained earnings to the partner earnings
 * accounts. Settings, account ids and looked-up entries are cached in the instance on first use,
 * so one instance keeps working from the data as it was first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.ARLive.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Journal
{
    public class PreviousFinancialYearHelper : IPreviousFinancialYearHelper
    {
        /// <summary>
        /// The memo both labels the entries this class creates and is used to pick them out again
        /// when looking them up by date, so changing it stops existing entries from being found.
        /// </summary>
        private const string EndOfYearAdjustmentMemo = "End of Year Adjustment";
        private const string ProfitLossDistributionMemo = "Profit/Loss Distribution";
        private readonly ISAPICompanyFile _companyFile;
        private DateTime? _startOfFinancialYear;
        private ISAPIGeneralAccountingEventService _generalAccountingEventService;
        private IList<IDefaultAccountSetting> _defaultAccountSettings;
        private int? _currentEarningsAccountId;
        private int? _retainedEarningsAccountId;
        private IEnumerable<int> _profitAndLossAccountIds;
        /// <summary>
        /// Looked-up adjustment and distribution entries keyed by the exact DateTime passed in,
        /// which callers give as a date with no time; each key is queried once per instance and a
        /// null result is kept as well.
        /// </summary>
        private readonly Dictionary<DateTime, IList<ISAPIGeneralAccountingEvent>> _adjustmentTransactions = new Dictionary<DateTime, IList<ISAPIGeneralAccountingEvent>>();
        private string _adjustmentEventId;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Nothing is read here; every service, setting and account id is fetched lazily on first
        /// use.
        /// </summary>
        public PreviousFinancialYearHelper(ISAPICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        private DateTime StartOfFinancialYear
        {
            get
            {
                if (!_startOfFinancialYear.HasValue)
                {
                    // Read once per instance, so later changes to the accounting properties are
                    // not seen by this instance.
                    _startOfFinancialYear = _companyFile.Application.CreateService<ISAPIAccountingPropertiesService>(_companyFile).GetAccountingProperties().StartOfFinancialYear;
                }
                return _startOfFinancialYear.Value;
            }
        }

        private ISAPIGeneralAccountingEventService GeneralAccountingEventService
        {
            get { return _generalAccountingEventService ?? (_generalAccountingEventService = _companyFile.Application.CreateService<ISAPIGeneralAccountingEventService>(_companyFile)); }
        }
        

        private IList<IDefaultAccountSetting> DefaultAccountSettings
        {
            get { return _defaultAccountSettings ?? (_defaultAccountSettings = _companyFile.DefaultAccountSettingsService.GetDefaultAccounts().ToList()); }
        }

        /// <summary>
        /// Looked up from the default account settings on first use and then cached.
        /// </summary>
        private int CurrentEarningsAccountId
        {
            get
            {
                if (!_currentEarningsAccountId.HasValue)
                {
                    var currentEarningsSetting = DefaultAccountSettings.FirstOrDefault(a => a.SettingType == DefaultAccountSettingType.CurrentEarningsAccounts);
                    // Throws when the setting is missing or has no account, since every adjustment
                    // entry needs this account for its debit line.
                    if (currentEarningsSetting?.AccountId == null)
                    {
                        throw new HuxleyDataException(ExceptionCodes.DatabaseDocumentNotFound, "Current Earnings account id not found");
                    }

                    _currentEarningsAccountId = currentEarningsSetting.AccountId.Value;
                }

                return _currentEarningsAccountId.Value;
            }
        }

        private int RetainedEarningsAccountId
        {
            get
            {
                if (!_retainedEarningsAccountId.HasValue)
                {
                    // Retained earnings is used by both the adjustment entry and the distribution
                    // entry.
                    var defaultAccountSetting = DefaultAccountSettings.FirstOrDefault(a => a.SettingType == DefaultAccountSettingType.RetainedEarningsAccounts);
                    if (defaultAccountSetting?.AccountId == null)
                    {
                        throw new HuxleyDataException(ExceptionCodes.DatabaseDocumentNotFound, "Retained Earnings account id not found");
                    }

                    _retainedEarningsAccountId = defaultAccountSetting.AccountId.Value;
                }

                return _retainedEarningsAccountId.Value;
            }
        }

        private IEnumerable<int> ProfitAndLossAccountIds
        {
            get
            {
                if (_profitAndLossAccountIds != null)
                {
                    return _profitAndLossAccountIds;
                }

                // Read in its own unit of work, separate from the data session passed to the
                // public methods.
                using (var unitOfWork = _companyFile.GetNewUnitOfWork(true))
                {
                    _profitAndLossAccountIds = ((IAccountRepository)_companyFile.RepositoryFactory.GetRepository<ISAPIAccount>()).GetProfitAndLossAccountIds(unitOfWork);
                }

                return _profitAndLossAccountIds;
            }
        }

        private string AdjustmentEventId
        {
            get
            {
                if (_adjustmentEventId != null)
                    return _adjustmentEventId;

                using (var unitOfWork = _companyFile.GetNewUnitOfWork(true))
                {
                    var seq = _companyFile.Application.CreateService<ISAPIIdentifierSequenceService>(_companyFile).
                        GetItemByEventType(unitOfWork, IdentifierSequenceEventType.AccountingEvent);
                    // Every entry created here gets this same id: the sequence prefix followed by
                    // zero formatted with the sequence's format specifier, not the next number in
                    // the sequence.
                    _adjustmentEventId = seq.Prefix + 0.ToString(seq.FormatSpecifier);
                }
                return _adjustmentEventId;
            }
        }

        public bool IsInPreviousFinancialYear(ISAPIJournalTransaction transaction)
        {
            // A null journal or one without a date is never prior-year; the comparison includes
            // the time, so a journal dated exactly at the start of the year counts as current.
            return transaction?.DateOccurred != null && transaction.DateOccurred.Value.CompareTo(StartOfFinancialYear) < 0;
        }

        /// <summary>
        /// This function will update the end of year memorised transaction based on changes to the journal being added and deleted.
        /// It is assumed that when called, the new transaction will already be present in the Database
        /// </summary>
        public void UpdateEofyAdjustmentTransaction(IDataSession dataSession, ISAPIJournalTransaction addedTransaction, ISAPIJournalTransaction deletedTransaction = null)
        {
            // Set to false when the two changes belong to separate adjustment entries; the lookup
            // step below can set it back to true to merge them.
            var isSameEofyPeriod = true;
            
            // Get the adjustment amount a journal being added is in a prior period
            var addedAdjustmentValue = IsInPreviousFinancialYear(addedTransaction) ? CalculateAdjustmentAmount(addedTransaction, false) : 0;

            // Get the adjustment amount a journal being deleted is in a prior period
            var subtractedAdjustmentValue = IsInPreviousFinancialYear(deletedTransaction) ? CalculateAdjustmentAmount(deletedTransaction, true) : 0;
            
            // If neither of the journals are in the previous financial year, then do nothing
            if (addedAdjustmentValue == 0 && subtractedAdjustmentValue == 0)
                return;

            // Take the deleted journal first when it is dated before the added journal, otherwise the added journal
            var earlierTup =
                        subtractedAdjustmentValue != 0 && deletedTransaction.DateOccurred < addedTransaction.DateOccurred ?
                        new { trx = deletedTransaction, value = subtractedAdjustmentValue, Date = deletedTransaction.DateOccurred.GetValueOrDefault().Date } :
                        new { trx = addedTransaction, value = addedAdjustmentValue, Date = addedTransaction.DateOccurred.GetValueOrDefault().Date };
            // Mirrors the choice above: when the deleted journal was taken as earlier, the added
            // one is later; otherwise the deleted one is, dated DateTime.MaxValue when there is
            // none. Example: deleted 10 March worth -60 and added 12 March worth 60 gives earlier
            // = deleted, later = added.
            var laterTup = earlierTup.trx != addedTransaction ?
                new { trx = addedTransaction, value = addedAdjustmentValue, Date = addedTransaction.DateOccurred.GetValueOrDefault().Date } :
                new { trx = deletedTransaction, value = subtractedAdjustmentValue, Date = deletedTransaction?.DateOccurred.GetValueOrDefault().Date ?? DateTime.MaxValue };

            // If both adjustments fall on the same date
            if (earlierTup.value != 0 && laterTup.value != 0 && earlierTup.Date == laterTup.Date)
            {
                // If nothing changed, nothing to do!
                if (earlierTup.value + laterTup.value == 0)
                    return;
            }
            else
                isSameEofyPeriod = false;

            // Get current transactions
            ISAPIGeneralAccountingEvent earlierTrx = null;
            ISAPIGeneralAccountingEvent laterTrx = null;
            // Records that a lookup was made for the earlier date, even when it found no entry and
            // earlierTrx stays null.
            var foundEarlierTransaction = false;

            // When both changes share one period, the adjustment is loaded from the earlier date
            // even if the earlier journal's own amount is zero.
            if (isSameEofyPeriod || earlierTup.value != 0)
            {
                earlierTrx = GetEndOfYearAdjustmentTransaction(dataSession, earlierTup.Date);
                foundEarlierTransaction = true;
            }

            // Reached when the dates differ or one value is zero. If the earlier lookup ran but
            // found no entry, the else branch below runs and both amounts go into one new entry
            // made for the earlier date.
            if (!isSameEofyPeriod && laterTup.value != 0)
            {
                // The later journal gets its own adjustment lookup only when no lookup was made
                // for the earlier date, or when its date is on or after the found adjustment's date.
                // Otherwise both amounts go into the adjustment already found.
                if (!foundEarlierTransaction || earlierTrx != null && laterTup.Date >= earlierTrx.DateOccurred)
                {
                    // Get the relevant memorised transaction for the later entry.
                    laterTrx = GetEndOfYearAdjustmentTransaction(dataSession, laterTup.Date);
                }
                else
                {
                    // We won't need to do this check later on, so let's just put it here to avoid duplicate checks of the same thing
                    isSameEofyPeriod = true;
                }
            }

            // Update or create adjustment if the total adjustment is not 0 and either we're updating the one transaction,
            // or we're updating 2 transactions and the adjustments fall in the same period however we haven't created the adjustment for it yet.
            if (isSameEofyPeriod)
            {
                // Use the earlier date for this case
                var date = earlierTup.Date;
                // Example: a deleted version worth -50 and an edited version worth 60 on the same
                // date give 10, applied once to the earlier date's entry.
                var totalValue = earlierTup.value + laterTup.value;

                // Also reached after the merge above, where amounts from two different dates can
                // still cancel out.
                if (totalValue == 0) return;

                // earlierTrx is null when no entry exists for the date, which makes a new
                // adjustment entry.
                UpdateOrCreateTransactions(dataSession, date, earlierTrx, totalValue);
            }
            else
            {
                // Update or create adjustment if the adjustment is not 0 in either case
                if (earlierTup.value != 0)
                {
                    // Each date's entry and distribution are handled on their own; a null entry
                    // creates a new one for that date.
                    UpdateOrCreateTransactions(dataSession, earlierTup.Date, earlierTrx, earlierTup.value);
                }

                if (laterTup.value != 0)
                {
                    UpdateOrCreateTransactions(dataSession, laterTup.Date, laterTrx, laterTup.value);
                }
            }
        }

        /// <summary>
        /// Both the adjustment and the distribution come from the same cached list for the date,
        /// which was read before either of them is written.
        /// </summary>
        private void UpdateOrCreateTransactions(IDataSession dataSession, DateTime date, ISAPIGeneralAccountingEvent adjTrx, decimal amount)
        {
            // Update or create adjustment
            UpdateOrCreateAdjustmentTransaction(dataSession, adjTrx, amount);

            // Get or create the profit split transaction
            UpdateOrCreateProfitSplitTransaction(dataSession, GetProfitLossDistributionTransaction(dataSession, date), date, amount);
        }

        private void UpdateOrCreateAdjustmentTransaction(IDataSession dataSession, ISAPIGeneralAccountingEvent adjustmentTransaction, decimal adjustmentAmount)
        {
            if (adjustmentTransaction != null)
            {
                // Adds the change to every line, debit and credit alike, which keeps the entry
                // balanced when its lines hold equal amounts, as those built by
                // CreateEndOfYearAdjustment do.
                adjustmentTransaction.Lines.ForEach(a => a.Amount.Value += adjustmentAmount);

                GeneralAccountingEventService.UpdateEndOfYearAdjustment(dataSession, adjustmentTransaction);
                return;
            }

            // A negative amount is stored as it is, so both lines carry negative values instead of
            // changing sides.
            adjustmentTransaction = CreateEndOfYearAdjustment(adjustmentAmount);
            GeneralAccountingEventService.PostEndOfYearAdjustment(dataSession, adjustmentTransaction);
        }

        private ISAPIGeneralAccountingEvent CreateEndOfYearAdjustment(decimal adjustment)
        {
            var memorised = (ISAPIGeneralAccountingEvent)GeneralAccountingEventService.GetNewItem();
            // Dated at the start of the current financial year, not at the date of the journal
            // that caused it.
            memorised.DateOccurred = StartOfFinancialYear;
            memorised.EventId = AdjustmentEventId;
            memorised.Memo = EndOfYearAdjustmentMemo;
            memorised.IsSystem = true;

            // Add current earnings debit line
            var liabLine = GeneralAccountingEventService.GetLine();
            liabLine.AccountId = CurrentEarningsAccountId;
            liabLine.Amount.Value = adjustment;
            liabLine.IsCredit = false;
            memorised.Lines.Add(liabLine);

            // Add retained earnings credit line
            var assetLine = GeneralAccountingEventService.GetLine();
            assetLine.AccountId = RetainedEarningsAccountId;
            assetLine.Amount.Value = adjustment;
            assetLine.IsCredit = true;
            memorised.Lines.Add(assetLine);

            return memorised;
        }

        /// <summary>
        /// Example: a journal with a P&amp;L credit of 100 and a P&amp;L debit of 40 gives 60 when
        /// added and -60 when deleted, so replacing a journal with an unchanged copy nets to zero.
        /// Lines with no account, or on accounts outside profit and loss, add nothing.
        /// </summary>
        private decimal CalculateAdjustmentAmount(ISAPIJournalTransaction journalTransaction, bool isDelete)
        {
            decimal adjustmentAmount = 0;

            var plAccountIds = ProfitAndLossAccountIds;

            if (journalTransaction != null)
            {
                journalTransaction.JournalLines.ForEach(a =>
                {
                    if (a.AccountId != null)
                    {
                        if (plAccountIds.Contains(a.AccountId.Value))
                        {
                            // As && binds tighter than ||, a line counts positive when it is a
                            // credit being added or a debit being deleted, and negative otherwise.
                            adjustmentAmount += a.IsCredit && !isDelete || !a.IsCredit && isDelete
                                                    ? a.Amount.Value
                                                    : -a.Amount.Value;
                        }
                    }
                });
            }

            return adjustmentAmount;
        }

        private IList<ISAPIGeneralAccountingEvent> GetAdjustmentTransactions(IDataSession dataSession, DateTime date)
        {
            if (!_adjustmentTransactions.ContainsKey(date))
            {
                // The session is cast to a unit of work, so a session that is not one throws
                // InvalidCastException. Both memos are fetched in one query so the adjustment and
                // distribution lookups share it.
                _adjustmentTransactions[date] = GeneralAccountingEventService
                    .GetEndOfYearAdjustmentTransactions((IUnitOfWork)dataSession, date, new[] { EndOfYearAdjustmentMemo, ProfitLossDistributionMemo })
                    ?.ToList();
            }
            return _adjustmentTransactions[date];
        }

        private ISAPIGeneralAccountingEvent GetEndOfYearAdjustmentTransaction(IDataSession dataSession, DateTime date)
        {
            var transactions = this.GetAdjustmentTransactions(dataSession, date);
            // Null when the lookup returned nothing or no entry has this memo; callers then create
            // a new entry.
            return transactions?.FirstOrDefault(a => a.Memo == EndOfYearAdjustmentMemo);
        }

        private ISAPIGeneralAccountingEvent GetProfitLossDistributionTransaction(IDataSession dataSession, DateTime date)
        {
            var transactions = this.GetAdjustmentTransactions(dataSession, date);
            return transactions?.FirstOrDefault(a => a.Memo == ProfitLossDistributionMemo);
        }

        /// <summary>
        /// trx is the existing distribution entry for the date, or null to create one. Does nothing
        /// when no profit split applies on the date or its company type is None.
        /// </summary>
        public void UpdateOrCreateProfitSplitTransaction(IDataSession dataSession, ISAPIGeneralAccountingEvent trx, DateTime date, decimal fullAmount)
        {
            void UpdateLine(int accountId, decimal amount)
            {
                // Single throws unless the entry has exactly one line for the account, so an
                // existing entry must hold one line for retained earnings and one per partner
                // account.
                trx.Lines.Single(j => j.AccountId == accountId).Amount.Value += amount;
            }

            var profitSplit = GetProfitSplit(date);

            // No profit split for this company
            if (profitSplit == null || profitSplit.CompanyType == ProfitSplitCompanyType.None)
                return;

            // Each item holds a partner's retained earnings account in AccountRecordId and that
            // partner's share of fullAmount in CurrentBalance.
            var retainedAccounts = ApplyProfitSplit(profitSplit, fullAmount);

            if (trx != null)
            {
                // Existing trx, the amounts for the partner earnings accounts are
                // already filled in by ApplyProfitSplit

                // Update root retained earnings account
                UpdateLine(RetainedEarningsAccountId, fullAmount);

                // Update the partner earning accounts.
                foreach (var acc in retainedAccounts)
                {
                    // The partner shares sum to fullAmount, so adding them to the credits keeps
                    // the entry equal to its retained earnings debit.
                    UpdateLine(acc.AccountRecordId, acc.CurrentBalance);
                }

                GeneralAccountingEventService.UpdateEndOfYearAdjustment(dataSession, trx);
            }
            else
            {
                // Create new record
                var newTrx = CreateProfitSplitTransaction(fullAmount, retainedAccounts);

                GeneralAccountingEventService.PostEndOfYearAdjustment(dataSession, newTrx);
            }
        }

        private ISAPIGeneralAccountingEvent CreateProfitSplitTransaction(decimal adjustment, IList<IHaveProfitSplit> retainedEarningsAccounts)
        {
            // Built the same way as the adjustment entry, with the same date and event id, and
            // told apart only by its memo.
            var memorised = (ISAPIGeneralAccountingEvent)GeneralAccountingEventService.GetNewItem();
            memorised.DateOccurred = StartOfFinancialYear;
            memorised.EventId = AdjustmentEventId;
            memorised.Memo = ProfitLossDistributionMemo;
            memorised.IsSystem = true;

            // Add retained earnings debit line
            var liabLine = GeneralAccountingEventService.GetLine();
            liabLine.AccountId = RetainedEarningsAccountId;
            // The full amount is debited here and spread across the partner credit lines below,
            // whose shares sum to it.
            liabLine.Amount.Value = adjustment;
            liabLine.IsCredit = false;
            memorised.Lines.Add(liabLine);

            // Add partner earnings credit lines
            foreach (var account in retainedEarningsAccounts)
            {
                var assetLine = GeneralAccountingEventService.GetLine();
                assetLine.AccountId = account.AccountRecordId;
                assetLine.Amount.Value = account.CurrentBalance;
                assetLine.IsCredit = true;
                memorised.Lines.Add(assetLine);
            }

            return memorised;
        }

        private IProfitSplit GetProfitSplit(DateTime date)
        {
            IProfitSplit ps;
            using (var unitOfWork = _companyFile.GetNewUnitOfWork(true))
            {
                var profitSplitRepository = (IProfitSplitRepository)_companyFile.RepositoryFactory.GetRepository<IProfitSplit>();
                // The profit split in effect on the given date; null means none and stops the
                // caller.
                ps = profitSplitRepository.GetByDate(unitOfWork, date);
            }
            return ps;
        }

        private IList<IHaveProfitSplit> ApplyProfitSplit(IProfitSplit profitSplit, decimal fullAmount)
        {
            // Sorted by line number, which fixes which allocation is last and so takes the
            // remainder.
            var pas = profitSplit.ProfitSplitAllocations.OrderBy(x => x.LineNumber).ToList();

            // Map profitSplitAllocations to IHaveProfitSplit
            var retainedEarningsAccounts = pas.Where(a => a.CurrentEarningsAccountRecordId.HasValue && a.RetainedEarningsAccountRecordId.HasValue).
                    Select(a =>
                    {
                        // Only allocations with both account ids get an entry; the loop below
                        // throws for any allocation left out here.
                        var re = ARLiveDynamicType<IHaveProfitSplit>.NewInstance();
                        ((dynamic)re).AccountRecordId = a.RetainedEarningsAccountRecordId.GetValueOrDefault();
                        return re;
                    }).ToList();

            var remainder = fullAmount;

            for (var i = 0; i < pas.Count; i++)
            {
                var allocation = pas[i];

                // When two allocations name the same retained earnings account, both amounts build
                // up on the first matching entry.
                var re = retainedEarningsAccounts.FirstOrDefault(x => x.AccountRecordId == allocation.RetainedEarningsAccountRecordId);
                if (re == null)
                    throw new HuxleyApplicationException(ExceptionCodes.ProfitSplitAccountNotFound, "Partner earnings account not found in the list");

                // All but the last allocation are rounded to two places: a percentage is taken of
                // fullAmount, any other type uses AllocationValue as a fixed amount.
                if (i < pas.Count - 1)
                {
                    var amountToAllocate = RoundingUtility.Round(allocation.AllocationType == ProfitSplitAllocationType.Percentage
                        ? fullAmount * allocation.AllocationValue / 100
                        : allocation.AllocationValue, 2);

                    re.CurrentBalance += amountToAllocate;
                    remainder -= amountToAllocate;
                }
                else
                {
                    // The last allocation takes what is left, whatever its own type or value, so
                    // the shares always sum to fullAmount. Example: 100 split 33.33% three ways
                    // gives 33.33, 33.33 and 33.34.
                    re.CurrentBalance += remainder;
                }
            }

            return retainedEarningsAccounts;
        }
    }
}
