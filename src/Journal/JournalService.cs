/*
 * Handles journal transactions for a company file. It builds new transactions and lines, and
 * merges lines that share an account, job and side. It validates and inserts transactions, posting
 * their amounts to account financials and job caches, and cancels a deleted transaction by
 * inserting a reversed copy. It also records reconciliation dates, cleared flags and settlement
 * ids on stored lines. Persistence goes through a JournalTransactionService built in the
 * constructor and a repository from CompanyFile.RepositoryFactory. Overloads taking an
 * IDataSession leave submitting to the caller. Query overloads open a unit of work with true, and
 * writing overloads open one with false and call SubmitChanges before it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Queries;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.DataAccessLayer.Data.BulkOperations;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Configuration;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Utilities.Collections;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.EntityServices;
using VALNEVIK.Huxley.Services.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System.Linq.Expressions;
using HuxleyDataContext = VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext;
using ISAPIValidationService = VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService;

namespace VALNEVIK.Huxley.Services.Journal
{

    [RegisterProfiledType(typeof(IJournalService))]
    [EndpointContract(typeof(IIntJournalService))]
    public class JournalService : ValidatingService, ISAPIJournalService
    {
        #region Fields
        /// <summary>
        /// Static so that the public constructor's initializer can pass it to the default
        /// ReconciliationEventService before any instance field exists.
        /// </summary>
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly JournalTransactionService _journalTransactionService;
        private readonly IReconciliationEventService _reconciliationEventService;
        /// <summary>
        /// Maximum number of transaction ids fetched per call in UpdateJournalLinesClearStatus; for
        /// example, 120 distinct ids are fetched in three calls of 50, 50 and 20.
        /// </summary>
        private const int _batchIdsCount = 50;
        /// <summary>
        /// Null until the JobFinancialService property first creates it; after that the same
        /// instance is reused.
        /// </summary>
        private ISAPIJobFinancialService _jobFinancialService;
        /// <summary>
        /// Null until the JobService property first creates it.
        /// </summary>
        private ISAPIJobService _jobService;
        /// <summary>
        /// Zero means not loaded yet; the MaxJournalLineDescLength getter reads the policy rule
        /// again each time while the value stays 0.
        /// </summary>
        private int _maxJournalLineDescLength;
        /// <summary>
        /// Filled on first use by the JournalTransactionRepository property.
        /// </summary>
        private IJournalTransactionRepository _journalTransactionRepository;
        #endregion

        #region Constructors

        /// <summary>
        /// Uses a ReconciliationEventService built from the static logger and this company file;
        /// the internal overload lets another event service be supplied.
        /// </summary>
        public JournalService(ICompanyFile companyFile) : this(companyFile, new ReconciliationEventService(_logger, companyFile))
        {

        }

        /// <summary>
        /// Every other dependency is created lazily by the properties below, so only the
        /// transaction service and the event service are set here.
        /// </summary>
        internal JournalService(ICompanyFile companyFile, IReconciliationEventService reconciliationEventService) : base(companyFile)
        {
            _journalTransactionService = new JournalTransactionService(companyFile);
            _reconciliationEventService = reconciliationEventService;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Deletes the stored transaction first and then inserts an inverted copy through
        /// PostInvertingTransaction, so the balances and job caches the original changed are offset
        /// by the reversal.
        /// </summary>
        public void DeleteTransaction(IDataSession dataSession, IJournalTransaction deleteItem, bool isSystemDelete)
        {
            _journalTransactionService.DeleteItem(dataSession, deleteItem);

            PostInvertingTransaction(dataSession, deleteItem, isSystemDelete);
        }

        /// <summary>
        /// Builds the reversal, stamps its audit fields, posts it to account balances and job
        /// caches, then inserts it. Audit stamping runs before InsertItem so the session, user,
        /// operation type and group id are set when the row is inserted. The end-of-year adjustment
        /// is updated only for user deletes whose reversal falls in the previous financial year.
        /// </summary>
        private void PostInvertingTransaction(IDataSession dataSession, IJournalTransaction journalTransaction, bool isSystemDelete)
        {
            var newTransaction = (ISAPIJournalTransaction)GetReversal(journalTransaction);
            newTransaction.EntryStatus = JStatus.Reversal;

            //Check if the transaction to be reversed is in previous Financial year
            var prevFinYrHelper = new PreviousFinancialYearHelper(CompanyFile);
            // This flag is used twice: negated, it turns off the P&L balance update in
            // PostAccountBalance, and it decides whether the EOFY adjustment transaction is
            // updated after insert.
            var isInPreviousFinyr = prevFinYrHelper.IsInPreviousFinancialYear(newTransaction);

            AuditJournalTransactionReversalDelete(dataSession, newTransaction, journalTransaction, isSystemDelete);
            // Passing !isInPreviousFinyr means a reversal dated in the previous financial year
            // updates balances but not P&L balances.
            PostAccountBalance(dataSession, newTransaction, !isInPreviousFinyr);
            UpdateJobActivity(dataSession, newTransaction);

            _journalTransactionService.InsertItem(dataSession, newTransaction);
            
            // System deletes skip the EOFY adjustment even when the reversal falls in the previous
            // financial year.
            if (!isSystemDelete &&  isInPreviousFinyr)
            {
                prevFinYrHelper.UpdateEofyAdjustmentTransaction(dataSession, newTransaction);
            }
        }

        public IJournalLine GetNewJournalLine()
        {
            return _journalTransactionService.GetNewLine();
        }

        /// <summary>
        /// Copies the values as given with no sign handling, so a negative amount stays negative on
        /// the line; GetNewNormalizedJournalLine makes the amounts positive first.
        /// </summary>
        public IJournalLine GetNewJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, int? jobId, string description, decimal? unitCount = null)
        {
            var journalLine = _journalTransactionService.GetNewLine();
            journalLine.AccountId = accountId;
            journalLine.Amount.Value = amount;
            journalLine.AmountForeign = amountForeign;
            journalLine.IsCredit = isCredit;
            journalLine.JobId = jobId;
            journalLine.Description = description;
            journalLine.UnitCount = unitCount;
            return journalLine;
        }

        /// <summary>
        /// Makes both amounts positive and flips the side when amount is negative. For example,
        /// amount -100 as a debit becomes a credit of 100. The side follows the sign of amount
        /// only: amount 50, amountForeign -20, credit gives a credit line of 50 and 20.
        /// </summary>
        public IJournalLine GetNewNormalizedJournalLine(int accountId, decimal amount, decimal amountForeign,
                                                        bool isCredit, int? jobId, string description,
                                                        decimal? unitCount = null)
        {
            var normalizedAmount = amount < 0 ? -amount : amount;
            var normalizedAmountForeign = amountForeign < 0 ? -amountForeign : amountForeign;
            var normalizeIsCredit = amount < 0 ? !isCredit : isCredit;

            return GetNewJournalLine(accountId, normalizedAmount, normalizedAmountForeign, normalizeIsCredit, jobId, description, unitCount);
        }

        /// <summary>
        /// Opens its own unit of work, which is disposed after the repository returns the period.
        /// </summary>
        public TimeSpan GetTransactionsPeriod()
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.
                GetRepository<ISAPIJournalTransaction>();

            using (var newUnitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return repo.GetJournalTransactionsPeriod(newUnitOfWork);
            }
        }

        /// <summary>
        /// Creates an unsaved transaction with Normal status and default audit fields (operation
        /// type InsertJournalTransaction). The caller adds lines and inserts it, for example
        /// through InsertTransaction.
        /// </summary>
        public IJournalTransaction GetNewJournalTransaction(SourceJournalType journalType, DateTime dateOccurred)
        {
            var journalTransaction = (ISAPIJournalTransaction)_journalTransactionService.GetNewItem();
            journalTransaction.JournalType = journalType;
            journalTransaction.DateOccurred = dateOccurred;
            journalTransaction.EntryStatus = JStatus.Normal;
            AuditJournalTransaction(journalTransaction);

            return journalTransaction;
        }

        public IJournalTransactionLine GetNewJournalTransactionLine()
        {
            return new JournalTransactionLine();
        }

        /// <summary>
        /// Loads the owning transaction in a short-lived unit of work, then sets LineNumber to the
        /// summary line's position within that transaction.
        /// </summary>
        public IJournalTransactionLine GetNewJournalTransactionLine(IJournalTransactionLineSummary summary)
        {
            var jtl = GetNewJournalTransactionLine();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                jtl.Transaction = _journalTransactionService.GetItemById(ds, summary.JournalTransactionId);
            }
            RearrangeLineNumber(summary, jtl);
            return jtl;
        }

        /// <summary>
        /// Sets LineNumber to the zero-based position of the line whose Id equals
        /// summary.JournalLineId. The counter starts at -1 so the first line gets 0. For example,
        /// with line ids 7, 9 and 12 and JournalLineId 12, LineNumber becomes 2. If no line
        /// matches, LineNumber keeps its default.
        /// </summary>
        private void RearrangeLineNumber(IJournalTransactionLineSummary summary, IJournalTransactionLine jtl)
        {
            var lineNumber = -1;
            foreach (var line in jtl.Transaction.JournalLines)
            {
                lineNumber++;
                if (line.Id == summary.JournalLineId)
                {
                    jtl.LineNumber = lineNumber;
                    break;
                }
            }
        }

        /// <summary>
        /// Fetches each distinct transaction once, then builds one line per summary in the order
        /// the summaries come, so two summaries for the same transaction share one loaded instance.
        /// ToList runs before the unit of work is disposed. First throws InvalidOperationException
        /// if a summary's transaction id was not returned.
        /// </summary>
        public IEnumerable<IJournalTransactionLine> GetNewJournalTransactionLine(
            IEnumerable<IJournalTransactionLineSummary> summaries)
        {
            IEnumerable<IJournalTransaction> transactions;
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                transactions = _journalTransactionService.GetItemsById(ds,
                                                                       summaries
                                                                           .Select(x => x.JournalTransactionId)
                                                                           .Distinct()
                                                                           .ToArray()
                    ).ToList();
            }

            var jtlList = new List<IJournalTransactionLine>();
            foreach (var summary in summaries)
            {
                // Local copy captured by the lambda passed to First below.
                var tempSummary = summary;
                var jtl = GetNewJournalTransactionLine();
                jtl.Transaction = transactions.First(x => x.Id == tempSummary.JournalTransactionId);
                jtlList.Add(jtl);
                RearrangeLineNumber(tempSummary, jtl);
            }

            return jtlList;
        }

        /// <summary>
        /// Uses the caller's session; the parameterless overload further down opens and disposes
        /// its own.
        /// </summary>
        public IEnumerable<IJournalTransaction> GetAllTransactions(IDataSession dataSession)
        {
            return _journalTransactionService.GetAllItems(dataSession);
        }

        /// <summary>
        /// Returns all journal transactions which are not reversals (where inverting a reversal does not act as a reversal)
        /// </summary>
        /// <returns>Filter journal transactions without reversals</returns>
        public IEnumerable<IJournalTransaction> GetAllActiveTransactions()
        {
            // ToList runs inside the using block so the caller gets a complete list that does not
            // need the disposed session.
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAllActiveTransactions(ds).ToList();
            }
        }

        private IEnumerable<IJournalTransaction> GetAllActiveTransactions(IDataSession ds)
        {
            return _journalTransactionService.GetAllActiveTransactions(ds);
        }

        public IEnumerable<IJournalTransaction> GetAllTransactions()
        {
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                // Materialised before the unit of work is disposed, as in
                // GetAllActiveTransactions.
                return GetAllTransactions(ds).ToList();
            }
        }

        public IEnumerable<IJournalTransaction> GetTransactionsByEvent(int businessEventId)
        {
            return _journalTransactionService.GetTransactionsByEvent(businessEventId);
        }

        public IEnumerable<IJournalTransaction> GetTransactionsByEvent(IDataSession ds, int businessEventId)
        {
            return _journalTransactionService.GetTransactionsByEvent(ds, businessEventId);
        }

        /// <summary>
        /// Merges each new line into the transaction's lines one at a time. An unmatched new line
        /// is appended, so later new lines can merge into it.
        /// </summary>
        public void ConsolidateLinesIntoTransaction(IJournalTransaction transaction, IEnumerable<IJournalLine> newLines)
        {
            foreach (IJournalLine ijl in newLines)
            {
                ConsolidateLineIntoTransaction(transaction, ijl);
            }
        }

        /// <summary>
        /// Merges lines already in the transaction with each other. The list is copied first
        /// because ConsolidateJournalLines removes lines from transaction.JournalLines.
        /// </summary>
        public void ConsolidateLinesInTransaction(IJournalTransaction transaction)
        {
            //Naive way of iterating over list of lines - in case the orginal structure changes?
            var allLines = transaction.JournalLines.ToList();
            foreach (IJournalLine ijl in allLines)
            {
                ConsolidateLineInTransaction(transaction, ijl);
            }
        }

        public void ConsolidateLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine)
        {
            ConsolidateLineIntoTransaction(journalTransaction, journalLine, true);
        }

        /// <summary>
        /// Passing false for consolidate always appends the line without looking for a match.
        /// </summary>
        public void ConsolidateLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine, bool consolidate)
        {
            ConsolidateLineIntoJournalLines(journalTransaction.JournalLines, journalLine, consolidate);
        }



        private void ConsolidateLineInTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine)
        {
            ConsolidateJournalLines(journalTransaction.JournalLines, journalLine);
        }


        /// <summary>
        /// Same merging as ConsolidateLinesIntoTransaction, applied to a bare list of lines.
        /// </summary>
        public void ConsolidateLinesIntoJournalLines(IList<IJournalLine> journalLines, IEnumerable<IJournalLine> newLines)
        {
            foreach (IJournalLine ijl in newLines)
            {
                ConsolidateLineIntoJournalLines(journalLines, ijl, true);
            }
        }

        /// <summary>
        /// Finds the first line with the same AccountId and JobId (null JobId matches null). On the
        /// same side, the amounts are added. On opposite sides, the incoming amounts are subtracted
        /// and the side flips if Amount goes negative: debit 100 with an incoming credit 150 gives
        /// -50, which becomes credit 50. The incoming line is only appended when nothing matches.
        /// </summary>
        public void ConsolidateLineIntoJournalLines(IList<IJournalLine> journalLines, IJournalLine journalLine, bool consolidate)
        {
            if (consolidate)
            {
                // The Where is lazy, but the loop exits through return right after any removal, so
                // the changed list is not enumerated further.
                foreach (IJournalLine journal in journalLines.Where(line => (line.AccountId == journalLine.AccountId)))
                {
                    if (journal.JobId == journalLine.JobId)
                    {
                        if (journal.IsCredit == journalLine.IsCredit)
                        {
                            // Same side: for example, credit 30 plus credit 20 leaves a single
                            // credit line of 50.
                            journal.Amount.Value += journalLine.Amount.Value;
                            journal.AmountForeign += journalLine.AmountForeign;
                        }
                        else
                        {
                            journal.Amount.Value -= journalLine.Amount.Value;
                            journal.AmountForeign -= journalLine.AmountForeign;

                            // Normalise results
                            if (journal.Amount.Value < 0)
                            {
                                journal.Amount.Value = Math.Abs(journal.Amount.Value);
                                journal.IsCredit = !journal.IsCredit;
                            }

                            // AmountForeign is made positive without changing IsCredit; the side
                            // is decided by Amount alone.
                            if (journal.AmountForeign < 0)
                            {
                                journal.AmountForeign = Math.Abs(journal.AmountForeign);
                            }
                        }

                        // The line is dropped only when both amounts reach zero; Amount 0 with
                        // AmountForeign 5 keeps the line and merges the descriptions.
                        if ((Math.Abs(journal.Amount.Value) == 0) && (Math.Abs(journal.AmountForeign) == 0))
                        {
                            // Accounts and Job, Amount and AmountForeign match, remove journalLine because it is zero
                            journalLines.Remove(journal);
                        }
                        else
                        {
                            // Accounts, Jobs, Type(CR|DB) match, so let's add more descriptions
                            ConcatenateLineDescriptions(journal, journalLine);
                        }
                        // Only the first matching line absorbs the incoming line.
                        return;
                    }
                }
            }

            // Check nothing has matched so add it.
            journalLines.Add(journalLine);
            return;
        }

        /// <summary>
        /// In-place variant. It finds another line at a different index with the same account and
        /// job, and folds journalLine into it using the same add-or-subtract rules. It then removes
        /// journalLine itself. Only the first match is merged on each call. If no other line
        /// matches, the list is left unchanged.
        /// </summary>
        private void ConsolidateJournalLines(IList<IJournalLine> journalLines, IJournalLine journalLine)
        {
            var lineIndex = journalLines.IndexOf(journalLine);
            // Candidates are copied with ToList because lines are removed from journalLines inside
            // the loop. The candidate list leaves out the line's own position.
            foreach (IJournalLine journal in journalLines.Where(line => (journalLines.IndexOf(line) != lineIndex)).ToList())
            {
                if (journal.AccountId == journalLine.AccountId)
                {
                    if (journal.JobId == journalLine.JobId)
                    {
                        if (journal.IsCredit == journalLine.IsCredit)
                        {
                            journal.Amount.Value += journalLine.Amount.Value;
                            journal.AmountForeign += journalLine.AmountForeign;
                        }
                        else
                        {
                            journal.Amount.Value -= journalLine.Amount.Value;
                            journal.AmountForeign -= journalLine.AmountForeign;

                            // Normalise results
                            if (journal.Amount.Value < 0)
                            {
                                journal.Amount.Value = Math.Abs(journal.Amount.Value);
                                journal.IsCredit = !journal.IsCredit;
                            }

                            if (journal.AmountForeign < 0)
                            {
                                journal.AmountForeign = Math.Abs(journal.AmountForeign);
                            }
                        }

                        if ((Math.Abs(journal.Amount.Value) == 0) && (Math.Abs(journal.AmountForeign) == 0))
                        {
                            // Accounts and Job, Amount and AmountForeign match, remove journalLine because it is zero
                            journalLines.Remove(journal);
                        }
                        else
                        {
                            // Accounts, Jobs, Type(CR|DB) match, so let's add more descriptions
                            ConcatenateLineDescriptions(journal, journalLine);
                        }

                        // Now we have added the lines together, we can remove the old source
                        journalLines.Remove(journalLine);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends "; " and as much of journalFrom's description as fits in
        /// MaxJournalLineDescLength. An empty source changes nothing. An empty target takes the
        /// whole source description without a length check. If no room is left, the target is
        /// unchanged.
        /// </summary>
        private void ConcatenateLineDescriptions(IJournalLine journalTo, IJournalLine journalFrom)
        {
            if (String.IsNullOrEmpty(journalFrom.Description)) return; // Nothing to add! easy..

            if (String.IsNullOrEmpty(journalTo.Description))
            {
                journalTo.Description = journalFrom.Description;
                return;
            }

            //Check if we should be concat onto the description 
            if (MaxJournalLineDescLength == 0)
            {
                // The getter leaves the length at 0 only when the policy rule's parameter is 0, so
                // this fires when the rule gives no usable limit.
                throw new HuxleyApplicationException(ExceptionCodes.BusinessObjectProperty, "MaxJournalLineDescLength has not been set");
            }
            // Room left after the separator. With a limit of 255 and an existing 250-character
            // description, cutoff is 255 - 250 - 2 = 3, so "; " plus three characters are appended
            // and the result is 255 long.
            var cutoff = MaxJournalLineDescLength - journalTo.Description.Count() - "; ".Length;

            if (cutoff > 0)
            {
                // Check how much extra to trim 
                var toTrim = Math.Min(cutoff, journalFrom.Description.Length);
                // Join the Strings
                journalTo.Description = journalTo.Description + "; " + journalFrom.Description.Substring(0, toTrim);
            }
        }

        /// <summary>
        /// Appends every line as is; unlike the Consolidate methods, matching lines are not merged.
        /// </summary>
        public void AddLinesIntoTransaction(IJournalTransaction journalTransaction, IEnumerable<IJournalLine> journalLines)
        {
            foreach (IJournalLine ijl in journalLines)
            {
                journalTransaction.JournalLines.Add(ijl);
            }
        }

        public void AddLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine)
        {
            journalTransaction.JournalLines.Add(journalLine);
        }

        /// <summary>
        /// Asks the repository for a duplicate of the transaction and calls Reverse on it. Nothing
        /// is persisted; callers such as PostInvertingTransaction set the status and insert it.
        /// </summary>
        public IJournalTransaction GetReversal(IJournalTransaction originalTransaction)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.
                GetRepository<ISAPIJournalTransaction>();

            var duplicateTransaction = repo.GetDuplicateItem(originalTransaction as ISAPIJournalTransaction);

            duplicateTransaction.Reverse();

            return duplicateTransaction;
        }

        /// <summary>
        /// Authorizes first. A date before year 1753 is thrown at once as an error. A date after
        /// today adds only a warning to the results. The comparison uses the date part against
        /// DateUtility.TodayForServices, so today passes.
        /// </summary>
        public void ValidateReconcile(DateTime reconciliationDate, out IEnumerable<IValidationResult> results)
        {
            Authorize();

            IList<IValidationResult> resultsList = new List<IValidationResult>();

            if (reconciliationDate.Year < 1753)
            {
                throw new HuxleyValidationException(
                    new ValidationResult
                    {
                        BusinessObject = reconciliationDate,
                        Code = ValidationCodes.InvalidReconciliationDate,
                        Severity = Severity.Error
                    });
            }

            // make sure that the reconcile date is not in the futures
            if (reconciliationDate.Date > DateUtility.TodayForServices())
            {
                resultsList.Add(
                    new ValidationResult
                    {
                        BusinessObject = reconciliationDate,
                        Code = ValidationCodes.ReconcileDateIsInFuture,
                        Severity = Severity.Warning
                    });
            }
            results = resultsList;
        }

        /// <summary>
        /// Sets LastReconcileDate on every account whose RecordID is in the list in one UpdateSet
        /// call on the data context; a null or empty list does nothing.
        /// </summary>
        private static void BatchUpdateAccountLastReconcileDate(IDataContext ds, IList<int> accountIdsToUpdate, DateTime reconciliationDate)
        {
            if (accountIdsToUpdate == null || !accountIdsToUpdate.Any())
                return;

            var batchInformation = new ItemSetSpecifier<Account, int>
            {
                PropertySelector = (x => x.RecordID),
                Values = accountIdsToUpdate,
                IncludeItems = true
            };

            ds.UpdateSet<Account,Account,int>(null,
                batchInformation, new ColumnAssignment<Account, DateTime?>(
                    x => x.LastReconcileDate,
                    reconciliationDate, ds.Connection));
        }

        /// <summary>
        /// Same bulk pattern as BatchUpdateAccountLastReconcileDate, setting ReconciledDate on the
        /// listed journal lines.
        /// </summary>
        private static void BatchJournalLineReconciledDate(IDataContext ds, 
            IList<int> journalLineIdsToUpdate, DateTime reconciliationDate)
        {
            if (journalLineIdsToUpdate == null || !journalLineIdsToUpdate.Any())
                return;

            var batchInformation = new ItemSetSpecifier<JournalLine, int>
            {
                PropertySelector = (x => x.RecordID),
                Values = journalLineIdsToUpdate,
                IncludeItems = true
            };

            ds.UpdateSet<JournalLine, JournalLine, int>(null,
                batchInformation, new ColumnAssignment<JournalLine, DateTime?>(
                    x => x.ReconciledDate,
                    reconciliationDate, ds.Connection));
        }

        /// <summary>
        /// Sets the account's LastReconcileDate in its own writable unit of work and submits it.
        /// SubmitChanges runs even if the account is not found. The reconciled event is raised only
        /// for a found account, and only after the change is submitted.
        /// </summary>
        public void ReconcileEmptyAccount(int reconcileAccountId, DateTime reconciliationDate)
        {
            using (var newUnitOfWork = CompanyFile.GetNewUnitOfWork(false))
            {
                var sapiAccount = (ISAPIAccount)((ISAPIAccountService)CompanyFile.Application.CreateService<IAccountService>(CompanyFile)).GetItemById(newUnitOfWork, reconcileAccountId);

                if (sapiAccount != null)
                {
                    sapiAccount.LastReconcileDate = reconciliationDate;
                }

                ((ISubmittableContext)newUnitOfWork).SubmitChanges();

                // Emit reconciled event
                if (sapiAccount != null)
                {
                    _reconciliationEventService.TryEmitReconciledEvent(new[] { sapiAccount });
                }
            }
        }

        /// <summary>
        /// Resets the lines' reconciliation date through the repository. It then reads the previous
        /// reconciled date and writes it to the account's LastReconcileDate. The lookup runs after
        /// the reset in the same unit of work. The undo event is raised after that unit of work has
        /// been submitted and disposed, and only when the account was found.
        /// </summary>
        public void UndoReconciliation(int accountId, DateTime reconciliationDate)
        {
            ISAPIAccount sapiAccount;
            using (var newUnitOfWork = CompanyFile.GetNewUnitOfWork(false))
            {
                JournalTransactionRepository.ResetReconciliationDate(newUnitOfWork, accountId, reconciliationDate);

                var previousReconcileDate = JournalTransactionRepository.GetPreviousReconciledDate(newUnitOfWork, accountId, reconciliationDate);

                sapiAccount = (ISAPIAccount)((ISAPIAccountService)CompanyFile.Application.CreateService<IAccountService>(CompanyFile)).GetItemById(newUnitOfWork, accountId);
                if (sapiAccount != null)
                {
                    sapiAccount.LastReconcileDate = previousReconcileDate;
                }

                ((ISubmittableContext)newUnitOfWork).SubmitChanges();
            }

            // Emit undo reconcile event
            if (sapiAccount != null)
            {
                _reconciliationEventService.TryEmitUndoReconcileEvent(sapiAccount);
            }
        }

        /// <summary>
        /// Combines the date and journal-type filters from CreateGeneralQuery with an account
        /// filter. A null accountId is passed to AccountCriterion as null rather than dropping the
        /// filter.
        /// </summary>
        public IEnumerable<IJournalTransaction> FindTransactionsByAccount(int? accountId, DateTime? dateFrom,
                                                           DateTime? dateTo, SourceJournalType? sourceJournalType)
        {
            var query = CreateGeneralQuery(dateFrom, dateTo, sourceJournalType);

            query.Add(accountId.HasValue ? new AccountCriterion(accountId.Value) : new AccountCriterion(null));

            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return FindTransactions(uow, query).ToList();
            }
        }

        /// <summary>
        /// Wraps the arguments in a filter DTO with its third value null and delegates to the
        /// filter overload.
        /// </summary>
        public IEnumerable<IJournalTransaction> FindUnreconciledTransactions(int? accountId, DateTime? statementDate)
        {
            IReconcileAccountsFilter filter = new ReconcileAccountsFilterDTO(accountId, statementDate, null);
            return FindUnreconciledTransactions(filter);
        }

        [Obsolete("Use the Presentation framework version instead!")]
        public IEnumerable<IJournalTransaction> FindUnreconciledTransactions(IReconcileAccountsFilter findFilter)
        {
            var query = new JournalTransactionQuery();
            query.AddNot(new BusinessEventIdCriterion(null));
            query.Add(new DateOccurredCriterion(ExpressionType.NotEqual, null));
            
            if (findFilter.StatementDate != null)
            {
                query.Add(new DateOccurredCriterion(ExpressionType.LessThanOrEqual, findFilter.StatementDate.Value));
            }

            query.Add(findFilter.AccountId != null
                ? new JournalTransactionCriterion(jt => jt.JournalLine.Any(jl => jl.AccountRecordId == findFilter.AccountId.Value && jl.ReconciledDate == null))
                : new JournalTransactionCriterion(jt => jt.JournalLine.Any(jl => jl.AccountRecordId == null && jl.ReconciledDate == null)));

            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return FindTransactions(uow, query).OrderBy(l => l.DateOccurred).ThenBy(l => l.EventIdentifier).ToList();
            }
        }

        /// <summary>
        /// Always excludes transactions without a business event id. When both dates are the same
        /// day, one Equal criterion is used. Otherwise each given bound adds an inclusive
        /// criterion, and a missing bound leaves that side open. The journal type filter is added
        /// only when a value is given.
        /// </summary>
        private static JournalTransactionQuery CreateGeneralQuery(DateTime? dateFrom, DateTime? dateTo, SourceJournalType? sourceJournalType)
        {
            var query = new JournalTransactionQuery();
            query.AddNot(new BusinessEventIdCriterion(null));

            if (dateFrom != null && dateTo != null && dateFrom == dateTo)
            {
                query.Add(new DateOccurredCriterion(ExpressionType.Equal, dateFrom.Value));
            }
            else
            {
                if (dateFrom != null)
                {
                    query.Add(new DateOccurredCriterion(ExpressionType.GreaterThanOrEqual, dateFrom.Value));
                }

                if (dateTo != null)
                {
                    query.Add(new DateOccurredCriterion(ExpressionType.LessThanOrEqual, dateTo.Value));
                }
            }

            if (sourceJournalType.HasValue)
            {
                query.Add(new SourceJournalCriterion(sourceJournalType.Value));
            }
            return query;
        }

        private IEnumerable<IJournalTransaction> FindTransactions(IUnitOfWork uow, JournalTransactionQuery query)
        {
            return ((IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>()).GetItems(uow, query);
        }

        /// <summary>
        /// Requires either an attached BusinessEvent or a BusinessEventID that is not new. Errors
        /// from ValidateAggregate throw, except FinancialPeriodHasBeenClosed during a system
        /// adjustment. When postToAccounts is set, it stamps DatePosted, posts balances and updates
        /// job caches. InsertItem runs only when no BusinessEvent object is attached; otherwise the
        /// same instance is returned without calling InsertItem.
        /// </summary>
        public IJournalTransaction InsertTransaction(IDataSession dataSession, IJournalTransaction transaction,
                                                     bool postToAccounts, IList<ISAPIJournalTransaction> deletedTransactions,
                                                     bool isSystemAdjustment)
        {
            var journalTransaction = (ISAPIJournalTransaction)transaction;
            if (journalTransaction.BusinessEvent == null && journalTransaction.BusinessEventID.IsNew())
            {
                throw new HuxleyApplicationException(ExceptionCodes.MissingInterTransactionalRelationship);
            }

            // ToList evaluates the validation once, so the Any check and the thrown exception see
            // the same results.
            var validationResults = ValidateAggregate(dataSession, journalTransaction).ToList();
            
            // In case of system generated adjustment transaction, 
            // we need to ignore (financial year) closed date validation as the transaction date will be the 
            // last date of the closed financial year. Solution is to bypass this particular validation error during
            // system generated adjustment transaction.
            if (validationResults.Any(x=>x.Severity == Severity.Error && (!isSystemAdjustment || x.Code != ValidationCodes.FinancialPeriodHasBeenClosed)))
            {
                throw new HuxleyValidationException(validationResults);
            }

            //Check if the transaction is in previous Financial year
            var prevFinYrHelper = new PreviousFinancialYearHelper(CompanyFile);
            var isInPreviousFinyr = prevFinYrHelper.IsInPreviousFinancialYear(journalTransaction);

            if (postToAccounts)
            {
                journalTransaction.DatePosted = DateUtility.NowForServices();
                // P&L balances are skipped when the transaction falls in the previous financial
                // year.
                PostAccountBalance(dataSession, journalTransaction, !isInPreviousFinyr);
                UpdateJobActivity(dataSession, journalTransaction);
            }

            _journalTransactionService.OnBeforeSave(journalTransaction);

            var result = journalTransaction as IJournalTransaction;
            if(journalTransaction.BusinessEvent == null)
                result = _journalTransactionService.InsertItem(dataSession, journalTransaction);

            // Only the first deleted transaction is considered; a null list gives null, which is
            // passed on as is.
            var deletedTransaction = deletedTransactions?.FirstOrDefault();
            bool isDeletedInPreviousFinyr = prevFinYrHelper.IsInPreviousFinancialYear(deletedTransaction);
            // Ignore EOFY adjustment during system adjustment.
            // System adjustment might disturb the last EOFY transaction by updating the amount.
            // This will lead to un-balanced EOFY adjustment transaction.
            if (!isSystemAdjustment && postToAccounts && (isInPreviousFinyr|| isDeletedInPreviousFinyr))
            {
                prevFinYrHelper.UpdateEofyAdjustmentTransaction(dataSession, journalTransaction, deletedTransaction);
            }

            return result;
        }

        /// <summary>
        /// Throws if the transaction is already posted. Otherwise it stamps DatePosted, posts to
        /// accounts with P&amp;L balances always updated, and updates job caches. It neither
        /// validates nor saves the transaction.
        /// </summary>
        public void PostTransaction(IDataSession dataSession, IJournalTransaction journalTransaction)
        {
            if (journalTransaction.IsPostedToAccounts)
            {
                throw new HuxleyApplicationException(ExceptionCodes.JTAlreadyPosted);
            }

            var sapiJournalTransaction = (ISAPIJournalTransaction)journalTransaction;

            sapiJournalTransaction.DatePosted = DateUtility.NowForServices();
            PostAccountBalance(dataSession, sapiJournalTransaction);

            UpdateJobActivity(dataSession, sapiJournalTransaction);
        }

        /// <summary>
        /// Returns early when there is no DateOccurred, no line with an account, or an empty
        /// account tree. Each remaining line is sent to the financial service with its raw amounts,
        /// side and unit count. The line's tree summary is found by account id and may be null if
        /// the account is missing from the tree.
        /// </summary>
        private void PostAccountBalance(IDataSession dataSession, IJournalTransaction journalTransaction, bool updatePandLBalances = true)
        {
            if (!journalTransaction.DateOccurred.HasValue) return;

            var journalLines = journalTransaction.JournalLines.Where(line => line.AccountId != null).ToList();
            if (!journalLines.Any()) return;

            var accountRepo = (IAccountRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>();

            var financialService = CompanyFile.Application.CreateService<ISAPIAccountFinancialService>(CompanyFile);

            var accountsTreeSummary = accountRepo.GetAccountTreeSummary((IUnitOfWork)dataSession);
            if (accountsTreeSummary == null ||
                !accountsTreeSummary.Any()) return;

            foreach (var line in journalLines)
            {
                var summary = accountsTreeSummary.FirstOrDefault(a => a.Id == line.AccountId);
                financialService.UpdateAccountFinancialInfo(dataSession, summary,
                    line.Amount.Value, line.AmountForeign, journalTransaction.ForeignCurrencyId,
                    line.IsCredit, journalTransaction.DateOccurred.Value, journalTransaction.Is13Period,
                    updatePandLBalances, line.UnitCount);
            }
        }

        /// <summary>
        /// For each line with a job, it loads the line's account, turns the amount into a signed
        /// value and adds it to the job's caches. Such lines need an AccountId and the transaction
        /// needs a DateOccurred, because .Value throws InvalidOperationException on a null.
        /// </summary>
        private void UpdateJobActivity(IDataSession dataSession, IJournalTransaction journalTransaction)
        {
            var jobLines = journalTransaction.JournalLines.Where(l => l.JobId != null);
            // jobLines is a lazy query, so Count and the foreach each enumerate JournalLines.
            if (jobLines.Count() > 0)
            {
                var repo = CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>();
                foreach (IJournalLine line in jobLines)
                {
                    if (line.JobId != null)
                    {
                        var account = repo.GetItemById((IUnitOfWork)dataSession, line.AccountId.Value);
                        UpdateJobCaches(dataSession, line.JobId.Value, GetAmountForJobActivity(account, line),
                                        journalTransaction.DateOccurred.Value, line.AccountId.Value, journalTransaction.Is13Period);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the job in the caller's session and adds the signed amount to its caches for the
        /// account, date and 13-period flag.
        /// </summary>
        private void UpdateJobCaches(IDataSession ds, int jobId, decimal amount, DateTime transactionDate, int accountId, bool is13Period)
        {
            var cached = JobService.GetItemById(ds, jobId);
            JobFinancialService.AddToCaches(ds, cached, accountId, transactionDate, amount, is13Period);
        }

        /// <summary>
        /// Created through CompanyFile.Application on first access and reused afterwards.
        /// </summary>
        private ISAPIJobFinancialService JobFinancialService
        {
            get
            {
                if (_jobFinancialService == null)
                {
                    _jobFinancialService = CompanyFile.Application.CreateService<ISAPIJobFinancialService>(CompanyFile);
                }
                return _jobFinancialService;
            }

        }

        /// <summary>
        /// Same lazy creation as JobFinancialService.
        /// </summary>
        private ISAPIJobService JobService
        {
            get
            {
                if (_jobService == null)
                {
                    _jobService = this.CompanyFile.Application.CreateService<ISAPIJobService>(CompanyFile);
                }
                return _jobService;
            }
        }

        /// <summary>
        /// Reads the first parameter of the "Description_StringMaxLength" rule for IJournalLine
        /// from the BRV policy and converts it to an int. The result is cached once it is not zero.
        /// </summary>
        private int MaxJournalLineDescLength
        {
            get
            {
                if (_maxJournalLineDescLength == 0)
                {
                    var ri = ((ISAPIBRVPolicy)CompanyFile.BRVPolicy).GetRuleInfo("Description_StringMaxLength", "IJournalLine");
                    _maxJournalLineDescLength = Convert.ToInt32(ri.Parameters.First().Value);
                }
                return _maxJournalLineDescLength;
            }
        }

        /// <summary>
        /// The repository is fetched once and kept in _journalTransactionRepository.
        /// </summary>
        public IJournalTransactionRepository JournalTransactionRepository
        {
            get { return _journalTransactionRepository ?? (_journalTransactionRepository = (IJournalTransactionRepository)
                CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>()); }
        }

        /// <summary>
        /// Positive when the line's side matches the account's side, negative otherwise. For a
        /// credit account, a credit line of 40 gives 40 and a debit line of 40 gives -40. For a
        /// debit account, a debit line of 40 gives 40.
        /// </summary>
        private static decimal GetAmountForJobActivity(IAccount account, IJournalLine journalLine)
        {
            if (account.IsCredit)
            {
                if (journalLine.IsCredit)
                    return journalLine.Amount.Value;
                else
                    return -journalLine.Amount.Value;
            }
            else
            {
                if (journalLine.IsCredit)
                    return -journalLine.Amount.Value;
                else
                    return journalLine.Amount.Value;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Each validation member creates an IValidationService per call and forwards to it.
        /// </summary>
        public override IEnumerable<IValidationResult> Validate(object entity)
        {
            var srv = CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return srv.Validate(entity);
        }

        /// <summary>
        /// Session-aware overload; the cast to ISAPIValidationService gives access to
        /// ValidateAggregate with a data session, which InsertTransaction and PostRetainedEarnings
        /// use.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateAggregate(IDataSession dataSession, IAggregateRoot entity)
        {
            var srv = (ISAPIValidationService)
                CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return srv.ValidateAggregate(dataSession, entity);
        }

        public override IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity)
        {
            var srv = CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return ((ISAPIValidationService)srv).ValidateAggregate(entity);
        }

        public override IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            var srv = CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return srv.Validate(entity, propertyName);
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            var srv = CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return srv.GetValidationRules(t);
        }


        #endregion

        #region Job Services

        /// <summary>
        /// Saves changes to an already stored transaction through the repository in the caller's
        /// session.
        /// </summary>
        private void UpdateItem(IDataSession ds, ISAPIJournalTransaction journalTransaction)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            repo.Update((IUnitOfWork)ds, journalTransaction);
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByJobId(IDataSession ds, int jobId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            return repo.GetJournalTransactionByJobId((IUnitOfWork)ds, jobId);
        }

        /// <summary>
        /// Opens its own data session and casts it to IUnitOfWork for the repository.
        /// </summary>
        public IEnumerable<IJournalTransaction> GetJournalTransactionsByJobId(int jobId)
        {
            using (IDataSession ds = CompanyFile.GetNewDataSession())
            {
                var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
                return repo.GetJournalTransactionByJobId((IUnitOfWork)ds, jobId);
            }
        }

        /// <summary>
        /// Counts the transactions for the job in the repository rather than loading them.
        /// </summary>
        public int GetJournalTransactionsByJobIdCount(IDataSession ds, int jobId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            return repo.GetJournalTransactionByJobIdCount((IUnitOfWork)ds, jobId);
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByCardId(IDataSession ds, int cardId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            return repo.GetJournalTransactionsByCardId((IUnitOfWork)ds, cardId);
        }

        /// <summary>
        /// Filters only by account, with none of the business-event or date criteria from
        /// CreateGeneralQuery.
        /// </summary>
        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByAccountId(IDataSession ds, int accountId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            var query = new JournalTransactionQuery();
            query.Add(new AccountCriterion(accountId));
            return repo.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Same account criterion as GetJournalTransactionsByAccountId, but the repository answers
        /// whether any match exists.
        /// </summary>
        public bool HasJournalTransactionsReferenceAccountId(IDataSession ds, int accountId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            var query = new JournalTransactionQuery();
            query.Add(new AccountCriterion(accountId));
            return repo.HasJournalTransactionsReferenceAccountId((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears JobId on every line pointing at the job in two places. Stored transactions are
        /// changed and saved through UpdateItem. Transactions still pending insert in the session's
        /// change set are changed in memory, since the repository query does not return them. The
        /// session must be a HuxleyDataContext for the cast below.
        /// </summary>
        public void RemoveJobReferencedByJournalTransactions(IDataSession ds, int jobId)
        {
            var repo = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();

            // update journal transactions that are already in database.
            foreach (var item in repo.GetJournalTransactionByJobId((IUnitOfWork)ds, jobId))
            {
                foreach (var journalLine in item.JournalLines)
                {
                    if (journalLine.JobId == jobId)
                        journalLine.JobId = null;
                }
                UpdateItem(ds, item);
            }

            // update new journal transactions that are inside the CdsChangeSet
            var ctx = (HuxleyDataContext)ds;
            // SelectMany yields a transaction once per matching line, so a transaction with two
            // such lines is visited twice; the second pass finds nothing left to clear.
            foreach (var tr in ctx.GetChangeSet().Inserts
                .OfType<IJournalTransaction>()
                .SelectMany(tr => tr.JournalLines
                    .Where(l => l.JobId == jobId), (tr, trl) => tr))
            {
                foreach (var journalLine in tr.JournalLines)
                {
                    if (journalLine.JobId == jobId)
                        journalLine.JobId = null;
                }
            }
        }

        #endregion

        #region UpdateClearStatus Services

        /// <summary>
        /// Authorizes, runs the session overload in its own writable unit of work, then submits the
        /// changes.
        /// </summary>
        public void UpdateJournalLinesClearStatus(IEnumerable<IJournalTransaction> journalTransactions)
        {
            Authorize();

            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(false))
            {
                UpdateJournalLinesClearStatus(ds, journalTransactions);

                ((ISubmittableContext)ds).SubmitChanges();
            }
        }

        /// <summary>
        /// Copies Cleared from the supplied lines onto the stored lines, matched by transaction id
        /// and then line id. Stored lines with no supplied counterpart and supplied transactions
        /// not found in storage are left alone. SingleOrDefault throws if a supplied transaction
        /// holds two lines with the same id.
        /// </summary>
        public void UpdateJournalLinesClearStatus(IDataSession ds, IEnumerable<IJournalTransaction> journalTransactions)
        {
            Authorize();

            // Loop batches of journal transaction to avoid Oracle error ORA-00907: Missing right parenthesis
            var transactionIds = journalTransactions.Select(list => list.Id).Distinct().Split(_batchIdsCount);

            var transactions = new List<IJournalTransaction>();
            foreach (var ids in transactionIds)
            {
                transactions.AddRange(_journalTransactionService.GetMultipleItemsById(ds, ids));
            }

            foreach (var journalTransaction in journalTransactions)
            {
                var matchingTransaction = transactions.SingleOrDefault(j => j.Id == journalTransaction.Id);

                if (matchingTransaction != null)
                {
                    foreach (IJournalLine journalLine in matchingTransaction.JournalLines)
                    {
                        int lineId = journalLine.Id;
                        var matchingLine = journalTransaction.JournalLines.SingleOrDefault(j => j.Id == lineId);
                        if (matchingLine != null)
                        {
                            journalLine.Cleared = matchingLine.Cleared;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Sets every listed line to the same cleared value in its own writable unit of work and
        /// submits it.
        /// </summary>
        public void UpdateJournalLinesClearStatus(int[] journalLineIds, bool isCleared)
        {
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(false))
            {
                UpdateJournalLinesClearStatus(ds, journalLineIds, isCleared);

                ((ISubmittableContext)ds).SubmitChanges();
            }
        }

        /// <summary>
        /// Passes the ids straight to the repository with no authorization check.
        /// </summary>
        public void UpdateJournalLinesClearStatus(IDataSession ds, int[] journalLineIds, bool isCleared)
        {
            JournalTransactionRepository.UpdateJournalLinesClearStatus((IUnitOfWork)ds, journalLineIds, isCleared);
        }

        #endregion

        #region Relationship Services

        /// <summary>
        /// Returns null when the transaction has no business event id. Otherwise it asks 14 event
        /// services in a fixed order and returns the first non-null result. An event found by a
        /// later service costs one call per earlier service, and an id found by none returns null
        /// after all 14 calls.
        /// </summary>
        public IBusinessEventBase GetBusinessEvent(IJournalTransaction journalTransaction)
        {
            var eId = ((ISAPIJournalTransaction)journalTransaction).BusinessEventID;

            if (eId == null) return null;

            int id = eId.Value;

            IBusinessEventBase item = ((ISAPICashPaymentEventService)CompanyFile.Application.CreateService<ICashPaymentService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPICashReceiptEventService)CompanyFile.Application.CreateService<ICashReceiptService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = CompanyFile.Application.CreateService<IGeneralAccountingService>(CompanyFile).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIInventoryAdjustmentEventService)CompanyFile.Application.CreateService<IInventoryAdjustmentEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIPayBillEventService)CompanyFile.Application.CreateService<IPayBillEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIPayRefundEventService)CompanyFile.Application.CreateService<IPayRefundEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIReceiveItemEventService)CompanyFile.Application.CreateService<IReceiveItemEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIReceivePaymentEventService)CompanyFile.Application.CreateService<IReceivePaymentEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPIReceiveRefundEventService)CompanyFile.Application.CreateService<IReceiveRefundEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPISettlePurchaseReturnEventService)CompanyFile.Application.CreateService<ISettlePurchaseReturnEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;

            item = ((ISAPISettleSaleReturnEventService)CompanyFile.Application.CreateService<ISettleSaleReturnEventService>(CompanyFile)).GetItemById(id);
            if (item != null) return item;


            return null;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Delegates to the transaction service.
        /// </summary>
        public bool ItemExists(int id)
        {
            return _journalTransactionService.ItemExists(id);
        }
        public int ItemCount()
        {
            return _journalTransactionService.ItemCount();
        }


        /// <summary>
        /// The transaction service works out the total in the caller's session.
        /// </summary>
        public decimal GetUnReconciledTotal(IDataSession ds, int accountId)
        {
            return _journalTransactionService.GetUnReconciledTotal(ds, accountId);
        }

        /// <summary>
        /// Authorizes, then appends "SID:" and the settlement id to the description of each
        /// transaction for the given events and of each of its lines. An empty description becomes
        /// just the tag. Contains is a substring test, so a description that already includes the
        /// id text anywhere is left unchanged, and repeating the call adds no second tag.
        /// </summary>
        public void UpdateJournalLinesWithSettlementId(int[] businessEventIds, string settlementId)
        {
            Authorize();

            using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                var journalTransactions = ((IJournalTransactionRepository)CompanyFile
                                            .RepositoryFactory
                                            .GetRepository<ISAPIJournalTransaction>())
                                            .GetJournalTransactionsByBusinessEventIds(dataSession, businessEventIds);

                foreach (var journalTransaction in journalTransactions)
                {
                    if (journalTransaction.Description == null || journalTransaction.Description.Length == 0)
                    {
                        journalTransaction.Description = "SID:" + settlementId;
                    }
                    else if (!journalTransaction.Description.Contains(settlementId))
                    {
                        journalTransaction.Description = journalTransaction.Description + " SID:" + settlementId;
                    }

                    foreach (var journalLine in journalTransaction.JournalLines)
                    {
                        if (journalLine.Description == null || journalLine.Description.Length == 0)
                        {
                            journalLine.Description = "SID:" + settlementId;
                        }
                        else if (!journalLine.Description.Contains(settlementId))
                        {
                            journalLine.Description = journalLine.Description + " SID:" + settlementId;
                        }
                    }
                }
                ((ISubmittableContext)dataSession).SubmitChanges();
            }
        }

        /// <summary>
        /// Asks the repository whether any journal transaction references the job.
        /// </summary>
        public bool HasReferenceToJob(IDataSession session, int jobId)
        {
            var repo = CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
            var jRepo = (IJournalTransactionRepository)repo;
            return jRepo.HasReferenceToJob((IUnitOfWork)session, jobId);
        }

        #endregion

        /// <summary>
        /// Applies the same business-event check as InsertTransaction. It then requires a line on
        /// the default retained earnings account. Validation errors coded
        /// FinancialPeriodHasBeenClosed are always allowed through here, with no system-adjustment
        /// flag. It then posts through PostTransaction, which throws if already posted, and calls
        /// OnBeforeSave; the transaction is not inserted here.
        /// </summary>
        public void PostRetainedEarnings(IDataSession dataSession, IJournalTransaction transaction)
        {
            var journalTransaction = (ISAPIJournalTransaction)transaction;

            if (journalTransaction.BusinessEvent == null && journalTransaction.BusinessEventID.IsNew())
            {
                throw new HuxleyApplicationException(ExceptionCodes.MissingInterTransactionalRelationship);
            }


            if (!ContainsRetainedEarningsAccount(transaction))
            {
                throw new HuxleyValidationException(new ValidationResult(ValidationCodes.RetainedEarningsAccountIsMissing,
                                                              Severity.Error));
            }

            var validationResults = ValidateAggregate(dataSession, journalTransaction);

            //Allow FYYA and FYNCS warnings to pass.
            if (validationResults.Count(x => x.Severity == Severity.Error && x.Code != ValidationCodes.FinancialPeriodHasBeenClosed) > 0)
            {
                throw new HuxleyValidationException(validationResults);
            }

            PostTransaction(dataSession, transaction);
            _journalTransactionService.OnBeforeSave(journalTransaction);
        }

        /// <summary>
        /// Throws HuxleyDataException when no retained earnings default is configured or it has no
        /// account id. Otherwise returns true as soon as a line uses that account.
        /// </summary>
        private bool ContainsRetainedEarningsAccount(IJournalTransaction transaction)
        {
            var retainedEarningsDefaultAccount = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts().Where(a => a.SettingType == DefaultAccountSettingType.RetainedEarningsAccountId).FirstOrDefault();
            if (retainedEarningsDefaultAccount == null || retainedEarningsDefaultAccount.AccountId == null)
            {
                throw new HuxleyDataException(ExceptionCodes.BusinessObjectProperty, "Retained Earnings account id not found");
            }

        
            foreach (var jl in transaction.JournalLines)
            {
                if (jl.AccountId == retainedEarningsDefaultAccount.AccountId.Value)
                {
                    return true;
                }
            }

            return false;
        }


        #region History

        /// <summary>
        /// Add all the journal transactions to the security audit log 
        /// (Invoice, Items, Sales, Adjustment, Free item re-categorization, Spoil and Return events )
        /// </summary>
        /// <returns>transaction groupId if and only if it is successful</returns>
        public int? AuditJournalTransactionCreationEdit(IDataSession dataSession,
            IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction)
        {
            // Stamps the base audit fields. A transaction with nothing deleted is marked as an
            // insert and gets no group. An edit takes GroupId from the deleted transaction's
            // GroupId, or its Id if unset. For example, editing transaction 10 gives group 10, and
            // editing that edit again keeps 10, so a chain of edits shares one group.
            AuditJournalTransaction(insertedTransaction);

            if (deletedTransaction == null) // can be null if this is the creation of the original transaction
            {
                ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.InsertJournalTransaction;
                return null;
            }


            ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.EditJournalTransaction;

            var groupId = (((ISAPIJournalTransaction)deletedTransaction).GroupId) ?? deletedTransaction.Id;
            ((ISAPIJournalTransaction)insertedTransaction).GroupId = groupId;

            return groupId;
        }

        /// <summary>
        /// Add all the journal transactions to the security audit log 
        /// (Reversal and deletion of journal transactions )
        /// </summary>
        /// <returns>transaction groupId if and only if it is successful</returns>
        public int? AuditJournalTransactionReversalDelete(IDataSession dataSession,
            IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction,
            bool isSystemDelete)
        {
            // Chooses the operation type in order. ReverseJournalTransaction applies when the new
            // transaction has a non-zero BusinessEventId or a reversal BusinessEvent.
            // SystemDeleteAdjustmentTransaction applies for a system delete, and
            // DeleteJournalTransaction otherwise.
            AuditJournalTransaction(insertedTransaction);

            // Falls back to the deleted transaction's Id, so the returned group id is never null.
            var groupId = (((ISAPIJournalTransaction)deletedTransaction).GroupId) ?? deletedTransaction.Id;

            // Reversal and deletion of journal transactions 
            // Deletion of adjustment (deferred) journal get reverted here
            if ((insertedTransaction.BusinessEventId != null
                && insertedTransaction.BusinessEventId != 0)
                || (((ISAPIJournalTransaction)insertedTransaction).BusinessEvent != null
                && ((ISAPIJournalTransaction)insertedTransaction).BusinessEvent.IsReversal))
            {
                ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.ReverseJournalTransaction;
            }
            else if (isSystemDelete)
            {
                ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.SystemDeleteAdjustmentTransaction;
            }
            else
            {
                ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.DeleteJournalTransaction;
            }

            ((ISAPIJournalTransaction)insertedTransaction).GroupId = groupId;

            return groupId;
        }

        /// <summary>
        /// Manual audit of the transaction 
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="insertedTransaction"></param>
        /// <param name="groupId"></param>
        /// <param name="auditChangeType">The Security audit operation type</param>
        public void AuditJournalTransaction(IDataSession dataSession,
            IJournalTransaction insertedTransaction, SecurityAuditJournalTransactionOperationType auditChangeType, int? groupId)
        {
            // A null groupId leaves the existing GroupId as it was; only the operation type is
            // always overwritten.
            AuditJournalTransaction(insertedTransaction);
            ((ISAPIJournalTransaction)insertedTransaction).AuditOperationType = (int)auditChangeType;

            if (groupId != null)
            {
                ((ISAPIJournalTransaction)insertedTransaction).GroupId = groupId;
            }
        }

        /// <summary>
        /// Sets the base audit fields that the other audit methods then adjust. The session id is
        /// LoginSessionId, or a new Guid when there is none. The user id is 0 when no user is
        /// logged in, and the audit time is now. The operation type defaults to
        /// InsertJournalTransaction and RowHash starts as an empty array.
        /// </summary>
        private void AuditJournalTransaction(IJournalTransaction journalTransaction)
        {
            var sessionId = CompanyFile.LoginSessionId ?? Guid.NewGuid();
            var userId = CompanyFile.CurrentUser != null ? CompanyFile.CurrentUser.Id : 0;

            ((ISAPIJournalTransaction)journalTransaction).SessionId = sessionId;
            ((ISAPIJournalTransaction)journalTransaction).UserId = userId;
            ((ISAPIJournalTransaction)journalTransaction).AuditDateOccurred = DateUtility.NowForServices();
            ((ISAPIJournalTransaction)journalTransaction).AuditOperationType = (int)SecurityAuditJournalTransactionOperationType.InsertJournalTransaction;
            ((ISAPIJournalTransaction)journalTransaction).RowHash = new byte[0];
        }

        /// <summary>
        /// Delegates to the transaction service using the caller's session.
        /// </summary>
        public int GetLastItemId(IDataSession dataSession)
        {
            return _journalTransactionService.GetLastItemId(dataSession);
        }

        /// <summary>
        /// Reads the stored row hash for the record through the transaction service.
        /// </summary>
        public byte[] GetItemRowHash(IDataSession dataSession, int recordId)
        {
            return _journalTransactionService.GetItemRowHash(dataSession, recordId);
        }

        #endregion

    }
}
