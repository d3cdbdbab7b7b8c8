/*
 * Builds on the internal journal service. Lines are created as IJournalLine and then merged into a
 * transaction or into a plain list of lines. After that, a transaction is inserted, optionally
 * posting it to accounts. Changes are audited and there are lookups by event, job, card and
 * account. The validation, line-building and consolidation methods take no data session; the
 * insert, delete, post, audit and lookup methods take one.
 */
using VALNEVIK.Huxley.API.Enums;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Journal
{
    /// <summary>The journal inside the services: building, consolidating, posting, deleting and auditing transactions.</summary>
    public interface ISAPIJournalService : IIntJournalService
    {
        /// <summary>
        /// Takes any entity as an object and returns a sequence of validation results.
        /// </summary>
        IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> Validate(object entity);

        /// <summary>
        /// Here jobId and description are required, while the normalized variant below makes them
        /// optional.
        /// </summary>
        IJournalLine GetNewJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, int? jobId, string description, decimal? unitCount = null);

        IJournalLine GetNewNormalizedJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, int? jobId = null, string description = null, decimal? unitCount = null);

        IEnumerable<IJournalTransaction> GetTransactionsByEvent(IDataSession ds, int businessEventId);

        /// <summary>
        /// Merges a sequence of new lines into a transaction.
        /// </summary>
        void ConsolidateLinesIntoTransaction(IJournalTransaction transaction, IEnumerable<IJournalLine> newLines);

        /// <summary>
        /// Takes no new lines; it works on the lines the transaction already holds.
        /// </summary>
        void ConsolidateLinesInTransaction(IJournalTransaction transaction);

        /// <summary>
        /// The overload below adds an explicit consolidate flag.
        /// </summary>
        void ConsolidateLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine);

        void ConsolidateLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine, bool consolidate);

        /// <summary>
        /// Merges into a mutable list of lines rather than into a transaction.
        /// </summary>
        void ConsolidateLinesIntoJournalLines(IList<IJournalLine> journalLines, IEnumerable<IJournalLine> newLines);

        void ConsolidateLineIntoJournalLines(IList<IJournalLine> journalLines, IJournalLine journalLine, bool consolidate);

        /// <summary>
        /// The Add methods take the same arguments as the Consolidate methods but have no
        /// consolidate flag.
        /// </summary>
        void AddLinesIntoTransaction(IJournalTransaction journalTransaction, IEnumerable<IJournalLine> journalLines);

        void AddLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine);

        /// <summary>
        /// The postToAccounts flag decides whether the transaction is posted to accounts. The
        /// caller passes the list of transactions removed in the same change. By default a zero
        /// total is not allowed.
        /// </summary>
        IJournalTransaction InsertTransaction(IDataSession dataSession, IJournalTransaction transaction, bool postToAccounts, IList<ISAPIJournalTransaction> deletedTransactions, bool allowZeroTotal = false);

        /// <summary>
        /// The isSystemDelete flag tells a system deletion from a user deletion; the reversal audit
        /// at the end takes the same flag.
        /// </summary>
        void DeleteTransaction(IDataSession dataSession, IJournalTransaction deleteItem, bool isSystemDelete);

        void PostRetainedEarnings(IDataSession dataSession, IJournalTransaction transaction);

        /// <summary>
        /// Takes the new transaction and the one it replaced, and returns a nullable int.
        /// </summary>
        int? AuditJournalTransactionCreationEdit(IDataSession dataSession, IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction);

        /// <summary>
        /// Returns one decimal for the account with the given id.
        /// </summary>
        decimal GetUnReconciledTotal(IDataSession ds, int accountId);

        IEnumerable<IJournalTransaction> GetAllTransactions(IDataSession dataSession);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByJobId(IDataSession ds, int jobId);

        /// <summary>
        /// Returns a count for a job, alongside the lookup above that returns the transactions
        /// themselves.
        /// </summary>
        int GetJournalTransactionsByJobIdCount(IDataSession ds, int jobId);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByCardId(IDataSession ds, int cardId);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// Answers yes or no for an account id; the job check below does the same by job id.
        /// </summary>
        bool HasJournalTransactionsReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceToJob(IDataSession session, int jobId);

        /// <summary>
        /// Removes the job references from transactions rather than deleting the transactions.
        /// </summary>
        void RemoveJobReferencedByJournalTransactions(IDataSession ds, int jobId);

        /// <summary>
        /// Takes whole transactions; the overload below takes explicit line ids and the status to
        /// set.
        /// </summary>
        void UpdateJournalLinesClearStatus(IDataSession ds, IEnumerable<IJournalTransaction> journalTransactions);

        void UpdateJournalLinesClearStatus(IDataSession ds, int[] journalLineIds, bool isCleared);

        void PostTransaction(IDataSession dataSession, IJournalTransaction journalTransaction);

        /// <summary>
        /// One overload takes no input, one builds a line from a summary, and one builds lines from
        /// a sequence of summaries.
        /// </summary>
        IJournalTransactionLine GetNewJournalTransactionLine();

        IJournalTransactionLine GetNewJournalTransactionLine(IJournalTransactionLineSummary summary);

        IEnumerable<IJournalTransactionLine> GetNewJournalTransactionLine(IEnumerable<IJournalTransactionLineSummary> summaries);

        /// <summary>
        /// Takes the kind of audit change and an optional group id.
        /// </summary>
        void AuditJournalTransaction(IDataSession dataSession, IJournalTransaction insertedTransaction, SecurityAuditJournalTransactionOperationType auditChangeType, int? groupId);

        /// <summary>
        /// The number of journal transactions in the file.
        /// </summary>
        int ItemCount();

        /// <summary>
        /// The record id of the last journal transaction, 0 when there is none.
        /// </summary>
        int GetLastItemId(IDataSession dataSession);

        /// <summary>
        /// A hash of the journal transaction row's content; it changes when the row changes.
        /// </summary>
        byte[] GetItemRowHash(IDataSession dataSession, int recordId);

        /// <summary>
        /// Takes both the inserted and the deleted transaction, plus the system-delete flag, and
        /// returns a nullable int.
        /// </summary>
        int? AuditJournalTransactionReversalDelete(IDataSession dataSession, IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction, bool isSystemDelete);
    }
}
