/*
 * Declares the journal transaction store: queries by business event, job, card and account,
 * reconciliation and clearing updates, account totals, and a factory for new journal lines. Every
 * member except GetNewLine takes a caller-supplied IUnitOfWork, so reads and writes run in
 * whatever unit of work the caller passes.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJournalTransactionRepository : IRepository<ISAPIJournalTransaction>
    {
        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByBusinessEventId(IUnitOfWork uow, int businessEventId);

        IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IUnitOfWork uow);

        IJournalLine GetNewLine();

        decimal GetUnReconciledTotal(IUnitOfWork uow, int accountId);

        int GetLastItemId(IUnitOfWork uow);

        /// <summary>
        /// Returns the stored hash as raw bytes for a single record id rather than as a typed
        /// value.
        /// </summary>
        byte[] GetItemRowRowHash(IUnitOfWork uow, int recordId);

        IEnumerable<IJournalTransaction> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids);

        /// <summary>
        /// Returns DateTime?, so a caller must handle a missing previous date for the account as
        /// well as a real one.
        /// </summary>
        DateTime? GetPreviousReconciledDate(IUnitOfWork uow, int accountId, DateTime currentReconciledDate);

        /// <summary>
        /// Returns a single duration rather than a pair of start and end dates.
        /// </summary>
        TimeSpan GetJournalTransactionsPeriod(IUnitOfWork uow);

        IEnumerable<ISAPIJournalTransaction> GetItems(IUnitOfWork uow, JournalTransactionQuery query);

        bool HasJournalTransactionsReferenceAccountId(IUnitOfWork uow, JournalTransactionQuery query);

        /// <summary>
        /// Writes rather than reads: it changes stored data for the account at the given date
        /// within the unit of work.
        /// </summary>
        void ResetReconciliationDate(IUnitOfWork uow, int accountId, DateTime reconciliationDate);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByJobId(IUnitOfWork uow, int jobId);

        int GetJournalTransactionByJobIdCount(IUnitOfWork uow, int jobId);

        bool HasReferenceToJob(IUnitOfWork uow, int jobId);

        /// <summary>Whether the business event has journal transactions dated before the date.</summary>
        bool HasJournalTransactionsBeforeDate(IUnitOfWork uow, int businessEventId, DateTime date);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByCardId(IUnitOfWork uow, int cardId);

        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionsByBusinessEventIds(IUnitOfWork uow, int[] businessEventIds);

        /// <summary>
        /// Applies one cleared flag to every line id in the batch, so lines that need different
        /// statuses take separate calls.
        /// </summary>
        void UpdateJournalLinesClearStatus(IUnitOfWork uow, int[] journalLineIds, bool isCleared);

        /// <summary>Whether a journal line of the event has been reconciled (it has a reconciled date).</summary>
        bool JournalTransactionHasReconciledLineItemByBusinessEventId(IUnitOfWork uow, int businessEventId);

        /// <summary>
        /// Returns a decimal sum for one account over a window given by two DateTime bounds.
        /// </summary>
        decimal GetAccountTransactionTotal(IUnitOfWork uow, int accountId, DateTime fromDate, DateTime toDate);
    }
}
