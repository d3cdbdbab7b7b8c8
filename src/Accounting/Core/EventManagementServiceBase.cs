/*
 * Base service that keeps an accounting event's journal transactions and bank feed approvals in
 * step with inserts, updates, deletes and reversals of that event. The sealed insert, update and
 * delete hooks route to virtual event methods. Those methods build the journal through the
 * abstract CreateJournalTransaction, post it through the journal service, and then refresh the
 * event's editable and deletable flags. On update, the old transactions are read first and handed
 * to the reposting path, so reconciliation status, audit history and bank feed approvals can move
 * from the deleted lines to the new ones. Lazily created services are cached per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.Accounting.Factories;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// TIEvent is the public event contract. TINTEvent is the internal type that every event is
    /// cast to when the flags, reversal link or first-loaded date are needed, so each TIEvent
    /// passed in must actually be a TINTEvent.
    /// </summary>
    public abstract class EventManagementServiceBase<TIEvent, TINTEvent> : BusinessObjectService<TIEvent, TINTEvent>, ISAPIEventManagementService<TIEvent>
        where TIEvent : class, IBusinessEventBase
        where TINTEvent : TIEvent, ICloneable<TINTEvent>, ISAPIBusinessEvent, IAggregateRoot
    {
        /// <summary>
        /// Set once by the constructor and used to pair old journal lines with new ones, both when
        /// copying reconciliation status and when moving bank feed approvals.
        /// </summary>
        private readonly IJournalReconcilationHelper _journalReconcilationHelper;
        private ICompanyPreferencesService _companyPreferencesService;
        private JournalTransactionService _journalTransactionService;
        private ISAPIJournalService _journalService;

        /// <summary>
        /// Subclass hook that builds, but does not save, the journal for an event; both posting and
        /// PreviewJournal go through it.
        /// </summary>
        protected abstract ISAPIJournalTransaction CreateJournalTransaction(TIEvent accountingEvent);
        public abstract TIEvent GetReversal(TIEvent originalEvent);
        public abstract bool HasEventsReferenceJobId(IDataSession ds, int jobId);
        public abstract void RemoveJobReferencedByEvents(IDataSession ds, int jobId);
        public abstract bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);
        public abstract void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);
        public abstract IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId);
        public abstract bool IsFinanciallyEditable(TIEvent evt);
        public abstract bool IsFinanciallyDeletable(TIEvent evt);

        /// <summary>
        /// Called after each insert and update to store the flags on the event; the insert and
        /// update paths always pass null for the bank deposit argument.
        /// </summary>
        public abstract bool EstablishIsFinanciallyEditable(IDataSession ds, TIEvent evt, bool? isIncludedInBankDeposit);
        public abstract bool EstablishIsFinanciallyDeletable(IDataSession ds, TIEvent evt);


        /// <summary>
        /// Uses a new JournalReconcilationHelper; the internal overload lets a different helper be
        /// supplied.
        /// </summary>
        protected EventManagementServiceBase(ICompanyFile cf)
            : this(cf, new JournalReconcilationHelper())
        {
        }

        internal EventManagementServiceBase(ICompanyFile cf, IJournalReconcilationHelper helper)
            : base(cf)
        {
            _journalReconcilationHelper = helper;
        }

        /// <summary>
        /// Created on first access from the application and reused afterwards; read by the
        /// lock-period and changeable-transactions checks.
        /// </summary>
        private ICompanyPreferencesService CompanyPreferencesService
        {
            get
            {
                if (_companyPreferencesService == null)
                {
                    _companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);
                }

                return _companyPreferencesService;
            }
        }

        /// <summary>
        /// The journal service is requested through IJournalService and cast to
        /// ISAPIJournalService, so the registered implementation must support both.
        /// </summary>
        protected ISAPIJournalService JournalServiceInstance
        {
            get
            {
                if (_journalService == null)
                {
                    _journalService = (ISAPIJournalService)CompanyFile.Application.CreateService<IJournalService>(CompanyFile);
                }

                return _journalService;
            }
        }

        /// <summary>
        /// A null finance line is rejected with FinanceLineAccountingEvent. A missing foreign
        /// amount becomes 0, and a unit count is passed only when the line is an
        /// IGeneralAccountingEventLine.
        /// </summary>
        protected IJournalLine CreateNewJournalLine(IFinanceLine financeLine, bool isCredit)
        {
            if (financeLine != null)
            {
                return CreateNewJournalLine(financeLine.AccountId, financeLine.JobId, financeLine.Description,
                    financeLine.Amount.Value, financeLine.AmountForeign.GetValueOrDefault(), isCredit, (financeLine as IGeneralAccountingEventLine)?.UnitCount);
            }

            throw new HuxleyDataException(ExceptionCodes.FinanceLineAccountingEvent);
        }

        /// <summary>
        /// Returns null when there is no account and the amount is zero, and throws when there is
        /// no account but the amount is non-zero. Callers must therefore allow for a null line.
        /// </summary>
        protected IJournalLine CreateNewJournalLine(int? accountId, int? jobId, string description, decimal amount, decimal amountForeign, bool isCredit, decimal? unitCount = null)
        {
            if (!accountId.HasValue)
            {
                if (amount == 0)
                {
                    return null;
                }

                throw new HuxleyDataException(ExceptionCodes.AccountIdRequiredForNonZeroJournalLineAmount);
            }

            // Journal lines carry positive amounts, so a negative amount flips the side. For
            // example, amount -50 with isCredit false becomes a credit of 50.
            if (amount < 0)
            {
                amount = -amount;
                isCredit = !isCredit;
            }

            // The foreign amount is only made positive and never changes the side, so -30 foreign
            // on a debit line stays a debit with 30 foreign.
            if (amountForeign < 0)
            {
                amountForeign = -amountForeign;
            }

            return (IJournalLine)JournalServiceInstance.GetNewJournalLine(
                accountId.Value, amount, amountForeign, isCredit, jobId, description, unitCount);
        }

        /// <summary>
        /// The transaction takes the event's DateOccurred as its date.
        /// </summary>
        protected ISAPIJournalTransaction CreateNewJournalTransaction(TIEvent accountingEvent, SourceJournalType journalType)
        {
            return (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(journalType, accountingEvent.DateOccurred);
        }

        protected void CreateAndPostJournalTransaction(IDataSession dataSession, TIEvent accountingEvent)
        {
            CreateAndPostJournalTransaction(dataSession, accountingEvent, null);
        }

        /// <summary>
        /// deletedTransactions is null for a fresh insert and holds the event's previous
        /// transactions on update. When present, it drives the copying of reconciliation status,
        /// the audit entry and the bank feed approval transfer.
        /// </summary>
        protected void CreateAndPostJournalTransaction(IDataSession dataSession, TIEvent accountingEvent, IList<ISAPIJournalTransaction> deletedTransactions)
        {
            var journalTransaction = CreateJournalTransaction(accountingEvent);

            // Set relationships between transaction and event
            if (accountingEvent.Id.IsNew())
            {
                // A new event has no stored Id yet, so the transaction is linked to the object
                // itself; an existing event is linked by its Id.
                journalTransaction.BusinessEvent = accountingEvent;
            }
            else
            {
                journalTransaction.BusinessEventID = accountingEvent.Id;
            }

            if (deletedTransactions != null)
            {
                // Reconciliation status is copied onto the new transaction before it is inserted,
                // so the insert saves it with the status already in place.
                _journalReconcilationHelper.CopyReconcilationStatus(dataSession, JournalTransactionService, deletedTransactions, new []{journalTransaction});
            }

            // The audit entry is written before the insert, using the still-unsaved transaction
            // together with the deleted transactions.
            OnInsertAuditJournalTransaction(dataSession, accountingEvent, journalTransaction, deletedTransactions);
            // Always posts to accounts. The returned transaction, not the one built above, is what
            // the bank feed transfer matches against.
            var createdJournalTransaction = (ISAPIJournalTransaction)InsertJournalTransaction(dataSession, accountingEvent, journalTransaction, deletedTransactions, true);

            if (deletedTransactions != null)
            {
                TransferJournalLinesBankFeedApprovedStatus(dataSession, deletedTransactions, createdJournalTransaction);
            }
        }

        /// <summary>
        /// Subclasses may override this to change how the transaction is inserted. The base passes
        /// postToAccounts through and always passes false as the last argument.
        /// </summary>
        protected virtual IJournalTransaction InsertJournalTransaction(IDataSession dataSession, TIEvent accountingEvent,
            ISAPIJournalTransaction journalTransaction, IList<ISAPIJournalTransaction> deletedTransactions,
            bool postToAccounts)
        {
            return JournalServiceInstance.InsertTransaction(dataSession, journalTransaction, postToAccounts, deletedTransactions, false);
        }

        /// <summary>
        /// Moves bank feed approvals from the deleted journal lines to their counterparts in the
        /// new transaction. If no counterparts are found, the approvals on sibling lines of the
        /// same bank feed transaction are also removed. The method stops early when there are no
        /// old lines or none of them is approved.
        /// </summary>
        private void TransferJournalLinesBankFeedApprovedStatus(IDataSession dataSession, IList<ISAPIJournalTransaction> deletedTransactions,
            ISAPIJournalTransaction createdJournalTransaction)
        {
            var deletedJournalLineIds = deletedTransactions
                .SelectMany(t => t.JournalLines)
                .Select(t => t.Id)
                .ToArray();

            if (!deletedJournalLineIds.Any())
            {
                return;
            }

            var bankFeedApprovedJournalLineService = CompanyFile.Application.CreateService<ISAPIBankFeedJournalLineService>(CompanyFile);
            var bankFeedsApprovals = bankFeedApprovedJournalLineService.GetItemsByJournalLines(dataSession, deletedJournalLineIds).ToList();

            if (!bankFeedsApprovals.Any())
            {
                return;
            }

            // Every approval on the old lines is deleted before matching, so it is recreated later
            // only on the lines that have a match.
            bankFeedsApprovals.ForEach(t => bankFeedApprovedJournalLineService.DeleteItem(dataSession, t));

            var journalLinesThatNeedApprovedStatusTransfer = GetJournalLinesThatNeedBankFeedApprovedStatusTransfer(
                dataSession,
                deletedTransactions,
                createdJournalTransaction,
                bankFeedsApprovals);

            if (!journalLinesThatNeedApprovedStatusTransfer.Any())
            {
                // Only the bank feed transaction of the first approval is examined; the earlier
                // Any check guarantees there is one.
                var deletedLinesBankFeedTransactionId = bankFeedsApprovals.First().BankFeedTransactionId;

                // Sibling approvals are the ones on the same bank feed transaction whose lines
                // were not among the deleted ones.
                var otherBankFeedsApprovalsWithTheSameParent = bankFeedApprovedJournalLineService.GetItemsByBankFeedTransactionId(dataSession, deletedLinesBankFeedTransactionId)
                    .Where(a => !deletedJournalLineIds.Contains(a.JournalLine.Id))
                    .ToArray();

                // If there are other bank feed approvals for the same BankFeedTransaction, the BankFeedTransaction is in status Approved.
                // To make the recipt delete work correctly we need to remove the status from there too.
                if (otherBankFeedsApprovalsWithTheSameParent.Any())
                {
                    otherBankFeedsApprovalsWithTheSameParent.ForEach(t => bankFeedApprovedJournalLineService.DeleteItem(dataSession, t));
                    // Those sibling lines are also updated with a cleared status of false, after
                    // their approvals are deleted.
                    JournalServiceInstance.UpdateJournalLinesClearStatus(otherBankFeedsApprovalsWithTheSameParent.Select(a => a.JournalLine.Id).ToArray(), false);
                }

                return;
            }

            SetBankFeedApprovedStatusOnNewJournalLines(dataSession, bankFeedsApprovals, journalLinesThatNeedApprovedStatusTransfer);
        }

        /// <summary>
        /// The journal lines looked up here belong to the event being reversed, identified by
        /// ReversalBusinessEventId, not to the reversal itself. That Id must have a value, which
        /// OnInsertEvent assumes by calling this only for reversals.
        /// </summary>
        private void DeleteBankFeedApprovedStatusWhenReversing(IDataSession dataSession, TINTEvent accountingEvent)
        {
            var eventJournalLineIds = JournalServiceInstance.GetTransactionsByEvent(dataSession, accountingEvent.ReversalBusinessEventId.Value)
                .SelectMany(t => t.JournalLines)
                .Select(t => t.Id)
                .Distinct()
                .ToArray();

            if (!eventJournalLineIds.Any())
            {
                return;
            }

            var bankFeedsApprovedJournalLineService = CompanyFile.Application.CreateService<ISAPIBankFeedsService>(CompanyFile);
            bankFeedsApprovedJournalLineService.UnapproveTransactionByJournalLineIds(eventJournalLineIds);
        }

        /// <summary>
        /// Finds the lines through the event's current transactions, which is why OnDeleteEvent
        /// calls this before those transactions are deleted.
        /// </summary>
        private void DeleteBankFeedApprovedStatusWhenDeleting(IDataSession dataSession, TIEvent accountingEvent)
        {
            var eventJournalLineIds = JournalServiceInstance.GetTransactionsByEvent(dataSession, accountingEvent.Id)
                .SelectMany(t => t.JournalLines)
                .Select(t => t.Id)
                .Distinct()
                .ToArray();

            if (!eventJournalLineIds.Any())
            {
                return;
            }

            var bankFeedsApprovedJournalLineService = CompanyFile.Application.CreateService<ISAPIBankFeedsService>(CompanyFile);
            bankFeedsApprovedJournalLineService.UnapproveTransactionByJournalLineIds(eventJournalLineIds);
        }

        private void SetBankFeedApprovedStatusOnNewJournalLines(IDataSession dataSession,
            IList<ISAPIBankFeedJournalLine> bankFeedsApprovals,
            IList<JournalLineCopy> journalLinesThatNeedApprovedStatusTransfer)
        {
            var bankFeedsApprovedJournalLineSvc = new BankFeedJournalLineService(CompanyFile);
            var journalLineRecords = journalLinesThatNeedApprovedStatusTransfer
                .Where(t => t.Source != null && t.Destination != null)
                .Join(bankFeedsApprovals, jltc => jltc.Source.Id, bfa => bfa.JournalLine.Id, (jltc, bfa) => new { JournalLine = jltc, BankFeedTransaction = bfa })
                .ToList();

            foreach (var entry in journalLineRecords)
            {
                var newBankFeedApproval = bankFeedsApprovedJournalLineSvc.GetNewItem();
                newBankFeedApproval.BankFeedTransactionId = entry.BankFeedTransaction.BankFeedTransactionId;
                newBankFeedApproval.JournalLine = (ISAPIJournalLine)entry.JournalLine.Destination;
                newBankFeedApproval.MatchingType = entry.BankFeedTransaction.MatchingType;
                bankFeedsApprovedJournalLineSvc.InsertItem(dataSession, newBankFeedApproval);
            }

            // The bank feed transactions of all recreated approvals are set to Approved. One Id
            // can appear several times when several lines share a bank feed transaction.
            var bankFeedTransactionIds = journalLineRecords
                .Where(a => a.JournalLine != null)
                .Select(a => a.BankFeedTransaction.BankFeedTransactionId).ToArray();

            var bankFeedTransactionService = new BankFeedTransactionService(CompanyFile);
            bankFeedTransactionService.UpdateStatus(dataSession, bankFeedTransactionIds, FeedTransactionStatus.Approved);
        }

        /// <summary>
        /// The filter passed to the helper keeps only the lines whose Id belongs to an approved
        /// line. This limits pairing to the lines that actually had a bank feed approval.
        /// </summary>
        private List<JournalLineCopy> GetJournalLinesThatNeedBankFeedApprovedStatusTransfer(IDataSession dataSession,
            IList<ISAPIJournalTransaction> deletedTransactions, ISAPIJournalTransaction createdJournalTransaction,
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedsApprovals)
        {
            List<int> bankFeedsApprovalsJournalIds = bankFeedsApprovals
                .Select(t => t.JournalLine.Id)
                .Distinct()
                .ToList();

            Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLinesFunc = (jll) =>
            {
                return jll
                    .Join(bankFeedsApprovalsJournalIds, jl => jl.Id, bfjlId => bfjlId,
                          (jl, bfjlId) => jl).ToList();
            };

            return _journalReconcilationHelper.GetJournalLinesToCopyReconciliationOrBankFeedApproval(dataSession, JournalTransactionService, deletedTransactions,
                new[] { createdJournalTransaction }, filterJournalLinesFunc).ToList();
        }

        protected void OnInsertAuditJournalTransaction(IDataSession dataSession, TIEvent accountingEvent,
            ISAPIJournalTransaction journalTransaction, IEnumerable<ISAPIJournalTransaction> deletedJournals = null)
        {
            // A reversal being inserted, with no deleted journals, is audited against the first
            // transaction of the reversed event. An Id of 0 is used when the reversal link is
            // empty.
            if (accountingEvent.IsReversal && (deletedJournals == null))
            {
                var eventId = ((ISAPIBusinessEvent)accountingEvent).ReversalBusinessEventId ?? 0;
                var reversedTransaction = JournalServiceInstance.GetTransactionsByEvent(dataSession, eventId).Cast<ISAPIJournalTransaction>();
                JournalServiceInstance.AuditJournalTransactionReversalDelete(dataSession, journalTransaction, reversedTransaction.FirstOrDefault(), false);
                return;
            }

            // A new event has no previous transaction to audit against; an edited event is audited
            // against the first deleted transaction, or against null when there is none.
            if (accountingEvent.IsNew)
            {
                JournalServiceInstance.AuditJournalTransactionCreationEdit(dataSession, journalTransaction, null);
                return;
            }

            JournalServiceInstance.AuditJournalTransactionCreationEdit(dataSession, journalTransaction, deletedJournals?.FirstOrDefault());
        }

        /// <summary>
        /// Created on first access and passed to the reconciliation helper as the source of journal
        /// transaction data.
        /// </summary>
        private JournalTransactionService JournalTransactionService
        {
            get
            {
                if (_journalTransactionService == null)
                {
                    _journalTransactionService = new JournalTransactionService(CompanyFile);
                }

                return _journalTransactionService;
            }
        }

        /// <summary>
        /// Deletes every transaction currently linked to the event. isSystemDelete is true when
        /// called from the update path and false when called from a user delete.
        /// </summary>
        protected void DeleteJournalTransactionsForEvent(IDataSession ds, TIEvent theEvent, bool isSystemDelete)
        {
            foreach (var json in JournalServiceInstance.GetTransactionsByEvent(ds, theEvent.Id).Cast<ISAPIJournalTransaction>())
            {
                JournalServiceInstance.DeleteTransaction(ds, json, isSystemDelete);
            }
        }

        /// <summary>
        /// This overload builds the tax lines against the given transaction; the next overload
        /// builds them without one.
        /// </summary>
        protected IEnumerable<IJournalLine> CreateTaxComponentJournalLines(ISAPIJournalTransaction journalTransaction, ITaxTransactionComponent taxTransactionComponent,
            bool isCredit, string description, int? eventAccountId, int? lineAccountId)
        {
            return new TaxTransactionJournalBuilder(CompanyFile)
                .SetTaxTransactionComponent(taxTransactionComponent)
                .SetIsCredit(isCredit)
                .SetDescription(description)
                .SetEventAccountId(eventAccountId)
                .SetLineAccountId(lineAccountId)
                .Build(journalTransaction);
        }

        protected IEnumerable<IJournalLine> CreateTaxComponentJournalLines(ITaxTransactionComponent taxTransactionComponent,
            bool isCredit, string description, int? eventAccountId, int? lineAccountId)
        {
            return new TaxTransactionJournalBuilder(CompanyFile)
                .SetTaxTransactionComponent(taxTransactionComponent)
                .SetIsCredit(isCredit)
                .SetDescription(description)
                .SetEventAccountId(eventAccountId)
                .SetLineAccountId(lineAccountId)
                .Build();
        }

        /// <summary>
        /// Lines with no account and a zero amount come back null and are skipped. Whether or not
        /// consolidateLines is set, the result is then grouped by account, job and side.
        /// </summary>
        protected IEnumerable<IJournalLine> CreateBusinessLineJournalLines(int? eventAccountId, IEnumerable<IFinanceLine> financeLines, bool isCredit, bool consolidateLines)
        {

            List<IJournalLine> journalLines = new List<IJournalLine>();
            foreach (IFinanceLine financeLine in financeLines)
            {
                IJournalLine line = CreateNewJournalLine(financeLine, isCredit);

                if (line != null)
                {
                    if (consolidateLines)
                    {
                        JournalServiceInstance.ConsolidateLineIntoJournalLines(journalLines, line, true);
                    }
                    else
                    {
                        journalLines.Add(line);
                    }
                }
            }

            return ConsolidateJournalLinesForSameAccountId(journalLines);
        }

        /// <summary>
        /// Merges lines that share an account, job and side into one line holding their summed
        /// amount. For example, debits of 10 and 15 to the same account and job become one debit of
        /// 25. Cleared, Description, JournalParent and ReconciledDate come from the first line of
        /// each group, and only those fields, plus the account, job, side and amount, are set on
        /// the merged line.
        /// </summary>
        private IEnumerable<IJournalLine> ConsolidateJournalLinesForSameAccountId(IEnumerable<IJournalLine> journalLines)
        {
            var returnList = new List<IJournalLine>();

            var accountGroups = journalLines.GroupBy(line => new
            {
                line.AccountId,
                line.JobId,
                line.IsCredit
            }).Select(accGroup => new
            {
                AccountId = accGroup.Key.AccountId,
                JobId = accGroup.Key.JobId,
                IsCredit = accGroup.Key.IsCredit,
                JournalLine = accGroup
            });

            foreach(var accountGroup in accountGroups)
            {
                IJournalLine journalLine = new JournalLine
                {
                    AccountId = accountGroup.AccountId,
                    JobId = accountGroup.JobId,
                    Amount = {Value = accountGroup.JournalLine.Sum(l => l.Amount.Value)},
                    Cleared = accountGroup.JournalLine.ToList()[0].Cleared,
                    Description = accountGroup.JournalLine.ToList()[0].Description,
                    IsCredit = accountGroup.IsCredit,
                    JournalParent = accountGroup.JournalLine.ToList()[0].JournalParent,
                    ReconciledDate = accountGroup.JournalLine.ToList()[0].ReconciledDate,
                };
                returnList.Add(journalLine);
            }

            return returnList;
        }

        /// <summary>
        /// Sealed, so subclasses customise insertion through OnInsertEvent instead.
        /// </summary>
        protected sealed override void OnInsertItem(IDataSession ds, TIEvent item)
        {
            OnInsertEvent(ds, item);
        }

        /// <summary>
        /// The journal is posted before the flags are worked out. A reversal also clears the bank
        /// feed approvals of the event it reverses.
        /// </summary>
        protected virtual void OnInsertEvent(IDataSession ds, TIEvent item)
        {
            CreateAndPostJournalTransaction(ds, item);
            var typedEvent = (TINTEvent)item;
            typedEvent.IsFinanciallyEditable = EstablishIsFinanciallyEditable(ds, item, default(bool?));
            typedEvent.IsFinanciallyDeletable = EstablishIsFinanciallyDeletable(ds, item);

            if (item.IsReversal)
            {
                DeleteBankFeedApprovedStatusWhenReversing(ds, typedEvent);
            }
        }

        /// <summary>
        /// Every check runs and adds its own result, so one call reports all the reasons a delete
        /// is refused instead of only the first.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, TIEvent itemToDelete)
        {
            var results = new List<IValidationResult>();
            results.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

            // Only the date part of DateOccurred is compared with the lock date.
            if (IsDateOccurredInLockPeriod(itemToDelete.DateOccurred.Date))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.EventStrictLockDateDelete
                });
            }

            // Deleting is refused when the company preference ChangeableTransactions is off.
            if (!CanTransactionsBeChanged())
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.EventChangeableTransactionsDelete
                });
            }

            if (!EstablishIsFinanciallyDeletable(ds, itemToDelete))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.EventFinanciallyDeletableDelete
                });
            }

            // Restrict deleting of a business event in the previous financial year,
            // depending on company AR setting ‘Make finance changes in previous year’ = No
            var previousFinancialYearValidation = ValidatePreviousFinancialYear(itemToDelete);
            if (previousFinancialYearValidation != null)
            {
                results.Add(previousFinancialYearValidation);
            }

            if (HasConnectedBusinessEvents(ds, itemToDelete))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.HasConnectedBusinessEventsDelete
                });
            }

            return results;
        }

        protected sealed override void OnBeforeItemDelete(IDataSession ds, TIEvent itemToDelete)
        {
            OnDeleteEvent(ds, itemToDelete);
        }

        /// <summary>
        /// Approvals are removed first, while the event's transactions can still be found. After
        /// that the transactions are deleted as a user delete, and the dismissal records tied to
        /// the event's Id are removed.
        /// </summary>
        protected virtual void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete)
        {
            DeleteBankFeedApprovedStatusWhenDeleting(ds, eventToDelete);
            DeleteJournalTransactionsForEvent(ds, eventToDelete, false);

            if (eventToDelete != null)
            {
                DeleteRecordSuggestionDismissalDeletion.DeleteForBusinessEvent(ds, eventToDelete.Id);
            }
        }

        /// <summary>
        /// Sealed, so subclasses customise updates through OnUpdateEvent instead.
        /// </summary>
        protected sealed override void OnUpdateItem(IDataSession ds, TIEvent item)
        {
            OnUpdateEvent(ds, item);
        }

        protected virtual void OnUpdateEvent(IDataSession ds, TIEvent editedEvent)
        {
            // The old transactions are captured before they are deleted. They are passed on for
            // reconciliation copying, auditing and bank feed approval transfer.
            var deletedTransactions = JournalServiceInstance.GetTransactionsByEvent(ds, editedEvent.Id)
                .Cast<ISAPIJournalTransaction>()
                .ToList();

            // The old transactions are removed as a system delete before the new journal is
            // posted.
            DeleteJournalTransactionsForEvent(ds, editedEvent, true);
            CreateAndPostJournalTransaction(ds, editedEvent, deletedTransactions);
            var typedEvent = (TINTEvent)editedEvent;
            typedEvent.IsFinanciallyEditable = EstablishIsFinanciallyEditable(ds, editedEvent, default(bool?));
            typedEvent.IsFinanciallyDeletable = EstablishIsFinanciallyDeletable(ds, editedEvent);
        }

        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, TIEvent itemToUpdate)
        {
            // The cast requires the base validation to return an IList, since further results are
            // added to it.
            IList<IValidationResult> results = (IList<IValidationResult>)base.PerformUpdateValidation(ds, itemToUpdate);

            // Uses the IsFinanciallyEditable check, not EstablishIsFinanciallyEditable, so the
            // decision rests on what that override reports for the event as given.
            if (!IsFinanciallyEditable(itemToUpdate))
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToUpdate,
                    Code = ValidationCodes.EventFinanciallyEditableUpdate
                });
            }

            // Don’t allow to save(update) if current event is in the previous financial year, based on AR company file setting
            var previousFinancialYearValidation = ValidatePreviousFinancialYear(ds, itemToUpdate);
            if (previousFinancialYearValidation != null)
            {
                previousFinancialYearValidation.BusinessObject = itemToUpdate;
                results.Add(previousFinancialYearValidation);
            }

            return results;
        }

        /// <summary>
        /// Generates the journals of the event.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual IEnumerable<IJournalTransaction> PreviewEvent(TIEvent item)
        {
            // Authorization runs before the journal is built. Nothing is inserted or posted here.
            Authorize();
            return PreviewJournal(item);
        }

        /// <summary>
        /// Returns a one-element list containing the unsaved transaction built by
        /// CreateJournalTransaction.
        /// </summary>
        protected virtual IEnumerable<IJournalTransaction> PreviewJournal(TIEvent accountingEvent)
        {
            var results = new List<IJournalTransaction>();
            results.Add(CreateJournalTransaction(accountingEvent));
            return results;
        }

        /// <summary>
        /// Returns true only when lock periods are on, a lock date is set and that date falls after
        /// the event date. An event dated on the lock date itself is not locked, but one dated a
        /// day earlier is.
        /// </summary>
        private bool IsDateOccurredInLockPeriod(DateTime dateOccurred)
        {
            var result = false;
            var preferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

            if (preferences.LockPeriods)
            {
                var lockDate = preferences.LockDate;
                result = lockDate != null && lockDate.Value.Date.CompareTo(dateOccurred) > 0;
            }

            return result;
        }

        /// <summary>
        /// The data session must also be an IUnitOfWork, because the repository call takes it as
        /// one.
        /// </summary>
        private bool HasConnectedBusinessEvents(IDataSession ds, IBusinessEventBase itemToDelete)
        {
            var repo = (IBusinessEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIBusinessEvent>();
            return repo.HasConnectedEvents((IUnitOfWork)ds, itemToDelete.Id);
        }

        /// <summary>
        /// Reads the ChangeableTransactions company preference each time it is called.
        /// </summary>
        private bool CanTransactionsBeChanged()
        {
            var preferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            return preferences.ChangeableTransactions;
        }

        private IValidationResult ValidatePreviousFinancialYear(IBusinessDocument businessDocument)
        {
            return PreviousFinancialYearValidation.ValidateUserCanChangePreviousFinancialYear(CompanyFile, businessDocument);
        }

        /// <summary>
        /// Checks the event's current state first, then the date it had when first loaded. This
        /// way, moving an event out of, or into, a restricted previous year is caught by either
        /// check.
        /// </summary>
        private IValidationResult ValidatePreviousFinancialYear(IDataSession ds, TIEvent businessDocument)
        {
            var validationResult = ValidatePreviousFinancialYear(businessDocument);

            if (validationResult != null)
            {
                return validationResult;
            }

            return PreviousFinancialYearValidation.ValidateUserCanChangePreviousFinancialYear(CompanyFile, ((TINTEvent)businessDocument).FirstLoadedDateOccurred);
        }
    }
}
