/*
 * Reads and updates journal transactions and their journal lines through the unit of work, which
 * is cast to the data context to reach the lines' own set. Queries that return transactions load
 * each one's lines through WithLines, while counts and existence checks use the bare table or the
 * line set. Totals bring back only each line's credit flag and amount and sum them in memory. The
 * methods that change lines only alter tracked entities, so nothing is written until the unit of
 * work is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class JournalTransactionRepository : RepositoryBase<JournalTransaction, ISAPIJournalTransaction>, IJournalTransactionRepository
    {
        public bool HasJournalTransactionsBeforeDate(IUnitOfWork uow, int businessEventId, System.DateTime date)
        {
            // Only the day counts. For a date of 15:00 on some day, the cut-off is midnight that
            // morning, so a transaction at 09:00 the same day is not earlier.
            var day = date.Date;
            return Table(uow).Any(t => t.BusinessEventID == businessEventId && t.DateOccurred < day);
        }

        /// <summary>
        /// Base query for every method that returns whole transactions: each transaction comes with
        /// its JournalLine collection, loaded in the same query.
        /// </summary>
        private static IQueryable<JournalTransaction> WithLines(IUnitOfWork uow)
        {
            return Table(uow).Include(t => t.JournalLine);
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByBusinessEventId(IUnitOfWork uow, int businessEventId)
        {
            // Ordered by ascending RecordID and materialised, so the caller gets loaded entities
            // rather than a deferred query.
            return WithLines(uow).Where(t => t.BusinessEventID == businessEventId).OrderBy(t => t.RecordID).ToList();
        }

        public IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IUnitOfWork uow)
        {
            // Active means any status but Voided.
            return WithLines(uow).Where(t => t.EntryStatus != JStatus.Voided).ToList();
        }

        public IJournalLine GetNewLine()
        {
            // A new line that is not added to the context here.
            return new JournalLine();
        }

        /// <summary>The signed sum (debits positive) of the account's uncleared lines of active transactions.</summary>
        public decimal GetUnReconciledTotal(IUnitOfWork uow, int accountId)
        {
            // The filter runs in the database, including the join to the transaction's status, and
            // only two columns per line come back.
            var lines = ((HuxleyDataContext)uow).Set<JournalLine>()
                .Where(l => l.AccountRecordId == accountId && !l.Cleared && l.JournalTransaction.EntryStatus != JStatus.Voided)
                .Select(l => new { l.IsCredit, l.AmountValue })
                .ToList();
            // Credits count negative: a debit of 100 and a credit of 30 give 70, and an account
            // with no matching lines gives 0.
            return lines.Sum(l => l.IsCredit ? -l.AmountValue : l.AmountValue);
        }

        /// <summary>
        /// The net of an account's journal lines in the transactions that occurred between the dates (debits add,
        /// credits subtract; voided transactions left out). SQLite cannot sum decimals: the lines are summed here.
        /// </summary>
        public decimal GetAccountTransactionTotal(IUnitOfWork uow, int accountId, DateTime fromDate, DateTime toDate)
        {
            // Both bounds are inclusive and are compared with the full DateTime, so a toDate at
            // midnight leaves out that day's later transactions. Undated transactions never match.
            var lines = ((HuxleyDataContext)uow).Set<JournalLine>()
                .Where(l => l.AccountRecordId == accountId && l.JournalTransaction.EntryStatus != JStatus.Voided
                    && l.JournalTransaction.DateOccurred >= fromDate && l.JournalTransaction.DateOccurred <= toDate)
                .Select(l => new { l.IsCredit, l.AmountValue })
                .ToList();
            return lines.Sum(l => l.IsCredit ? -l.AmountValue : l.AmountValue);
        }

        public int GetLastItemId(IUnitOfWork uow)
        {
            // The cast to int? makes Max return null instead of throwing on an empty table, and ??
            // turns that null into 0.
            return Table(uow).Select(t => (int?)t.RecordID).Max() ?? 0;
        }

        /// <summary>A hash of the transaction and its lines as stored, to tell whether it changed.</summary>
        public byte[] GetItemRowRowHash(IUnitOfWork uow, int recordId)
        {
            // AsNoTracking reads fresh values from the database instead of a tracked copy the
            // context may have changed. An unknown id gives null instead of a hash.
            var t = WithLines(uow).AsNoTracking().FirstOrDefault(x => x.RecordID == recordId);
            if (t == null)
            {
                return null;
            }
            // Fields are joined with '|' and each line's fields with ','. Dates and numbers are
            // written with the current culture's formatting.
            var text = new StringBuilder()
                .Append(t.RecordID).Append('|').Append(t.DateOccurred).Append('|').Append(t.Description).Append('|')
                .Append(t.EventIdentifier).Append('|').Append(t.EntryStatus).Append('|').Append(t.BusinessEventID);
            // Sorting the lines by RecordID makes the same set of lines give the same text
            // whatever order they were loaded in.
            foreach (var l in t.JournalLine.OrderBy(l => l.RecordID))
            {
                text.Append('|').Append(l.AccountRecordId).Append(',').Append(l.JobId).Append(',').Append(l.IsCredit)
                    .Append(',').Append(l.AmountValue).Append(',').Append(l.Cleared).Append(',').Append(l.ReconciledDate);
            }
            // The SHA-256 of the UTF-8 text is 32 bytes long. A change to any listed field of the
            // transaction or of one of its lines changes it.
            return SHA256.HashData(Encoding.UTF8.GetBytes(text.ToString()));
        }

        public IEnumerable<IJournalTransaction> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            // The ids are copied into a list once, so the query gets a fixed set to test against.
            // An empty list returns no transactions.
            var list = ids.ToList();
            return WithLines(uow).Where(t => list.Contains(t.RecordID)).ToList();
        }

        /// <summary>The latest reconciled date of the account before the given one, if any.</summary>
        public DateTime? GetPreviousReconciledDate(IUnitOfWork uow, int accountId, DateTime currentReconciledDate)
        {
            // Lines reconciled earlier on the same day as the current date are not counted as
            // before it.
            var date = currentReconciledDate.Date;
            // Max over no matching rows yields null, which is the "none" answer.
            return ((HuxleyDataContext)uow).Set<JournalLine>()
                .Where(l => l.AccountRecordId == accountId && l.ReconciledDate != null && l.ReconciledDate < date)
                .Select(l => l.ReconciledDate)
                .Max();
        }

        /// <summary>
        /// The time from the earliest to the latest dated transaction (zero when there are none).
        /// </summary>
        public TimeSpan GetJournalTransactionsPeriod(IUnitOfWork uow)
        {
            // Undated transactions are skipped and the span is computed in memory. A first
            // transaction at 09:00 and a last one at 17:30 two days later give 2 days 8.5 hours.
            var dates = Table(uow).Where(t => t.DateOccurred != null).Select(t => t.DateOccurred.Value).ToList();
            return dates.Count == 0 ? TimeSpan.Zero : dates.Max() - dates.Min();
        }

        public IEnumerable<ISAPIJournalTransaction> GetItems(IUnitOfWork uow, JournalTransactionQuery query)
        {
            // JournalTransactionQuery applies its own filters to the line-loading base query.
            return query.Apply(WithLines(uow)).ToList();
        }

        public bool HasJournalTransactionsReferenceAccountId(IUnitOfWork uow, JournalTransactionQuery query)
        {
            // The same query runs on the bare table and only asks whether a row exists, so no
            // transactions are loaded.
            return query.Apply(Table(uow)).Any();
        }

        /// <summary>
        /// Clears the reconciliation of the account's lines reconciled on that date (saved on submit).
        /// </summary>
        public void ResetReconciliationDate(IUnitOfWork uow, int accountId, DateTime reconciliationDate)
        {
            // The window runs from midnight of the date up to, but not including, the next
            // midnight. A line reconciled at 14:00 that day is reset, and one on the next day is
            // not.
            var date = reconciliationDate.Date;
            var next = date.AddDays(1);
            // The query tracks each line it returns, so setting the value here is enough for the
            // save to pick it up.
            foreach (var line in Lines(uow).Where(l => l.AccountRecordId == accountId && l.ReconciledDate >= date && l.ReconciledDate < next))
            {
                line.ReconciledDate = null;
            }
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByJobId(IUnitOfWork uow, int jobId)
        {
            // A transaction matches if any of its lines is for the job, and it comes back with all
            // its lines, not only the job's.
            return WithLines(uow).Where(t => t.JournalLine.Any(l => l.JobId == jobId)).ToList();
        }

        public int GetJournalTransactionByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Counts transactions, not lines: a transaction with three lines on the job counts
            // once.
            return Table(uow).Count(t => t.JournalLine.Any(l => l.JobId == jobId));
        }

        public bool HasReferenceToJob(IUnitOfWork uow, int jobId)
        {
            // Checks the lines directly, so no transaction is loaded.
            return Lines(uow).Any(l => l.JobId == jobId);
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByCardId(IUnitOfWork uow, int cardId)
        {
            return WithLines(uow).Where(t => t.CardId == cardId).ToList();
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByBusinessEventIds(IUnitOfWork uow, int[] businessEventIds)
        {
            // The ids are cast to int? to match the nullable BusinessEventID. Transactions with no
            // business event never match.
            var ids = businessEventIds.Cast<int?>().ToList();
            return WithLines(uow).Where(t => ids.Contains(t.BusinessEventID)).ToList();
        }

        /// <summary>
        /// Marks the lines cleared or not (saved on submit).
        /// </summary>
        public void UpdateJournalLinesClearStatus(IUnitOfWork uow, int[] journalLineIds, bool isCleared)
        {
            // Ids with no line are ignored. Each line found is loaded, tracked and given the flag.
            foreach (var line in Lines(uow).Where(l => journalLineIds.Contains(l.RecordID)))
            {
                line.Cleared = isCleared;
            }
        }

        public bool JournalTransactionHasReconciledLineItemByBusinessEventId(IUnitOfWork uow, int businessEventId)
        {
            // True when any line of any transaction of the business event has a reconciled date.
            return Lines(uow).Any(l => l.JournalTransaction.BusinessEventID == businessEventId && l.ReconciledDate != null);
        }

        /// <summary>
        /// The unit of work must be a HuxleyDataContext, or the cast throws.
        /// </summary>
        private static DbSet<JournalLine> Lines(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).Set<JournalLine>();
        }
    }
}
