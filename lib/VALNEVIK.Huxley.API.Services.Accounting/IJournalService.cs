/*
 * Declares the general journal service. It creates transactions and lines, reads transactions by
 * event, job, account, or all of them, and sets lines' cleared status. It also reconciles
 * accounts, undoes a reconciliation, tags lines with a settlement id, and builds reversals. New
 * transactions and lines come from its factory methods, while its finders return sequences of
 * transactions rather than single lines.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Queries;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>The general journal: new transactions and lines, the transactions of an event.</summary>
    public interface IJournalService : IService
    {
        IJournalLine GetNewJournalLine();

        IJournalTransaction GetNewJournalTransaction(SourceJournalType journalType, DateTime dateOccurred);

        IEnumerable<IJournalTransaction> GetTransactionsByEvent(int businessEventId);

        /// <summary>
        /// Sets the same cleared flag on every line whose id is in the array; the overload below
        /// takes whole transactions and has no flag argument.
        /// </summary>
        void UpdateJournalLinesClearStatus(int[] journalLineIds, bool isCleared);

        void UpdateJournalLinesClearStatus(IEnumerable<IJournalTransaction> journalTransactions);

        /// <summary>
        /// The optional unitCount is null when left out; amount and amountForeign are separate
        /// arguments, and a bool flag marks the line as a credit.
        /// </summary>
        IJournalLine GetNewJournalLine(int accountId, decimal amount, decimal amountForeign, bool isCredit, int? jobId, string description, decimal? unitCount = null);

        IEnumerable<IJournalTransaction> GetAllTransactions();

        IEnumerable<IJournalTransaction> GetAllActiveTransactions();

        IEnumerable<IJournalTransaction> GetJournalTransactionsByJobId(int jobId);

        IEnumerable<IJournalTransaction> FindTransactionsByAccount(int? accountId, DateTime? dateFrom, DateTime? dateTo, SourceJournalType? sourceJournalType);

        IEnumerable<IJournalTransaction> FindUnreconciledTransactions(int? accountId, DateTime? statementDate);

        /// <summary>
        /// The filter form also carries LastReconciledDate, which the two-argument overload above
        /// cannot pass.
        /// </summary>
        IEnumerable<IJournalTransaction> FindUnreconciledTransactions(IReconcileAccountsFilter findFilter);

        /// <summary>
        /// Results come back through the out parameter rather than as a return value, so callers
        /// read them once the call returns.
        /// </summary>
        void ValidateReconcile(DateTime reconciliationDate, out IEnumerable<IValidationResult> results);

        void ReconcileEmptyAccount(int reconcileAccountId, DateTime reconciliationDate);

        void UndoReconciliation(int accountId, DateTime reconciliationDate);

        void UpdateJournalLinesWithSettlementId(int[] businessEventIds, string settlementId);

        IJournalTransaction GetReversal(IJournalTransaction originalTransaction);

        IBusinessEventBase GetBusinessEvent(IJournalTransaction journalTransaction);

        TimeSpan GetTransactionsPeriod();

        bool ItemExists(int id);

        int ItemCount();
    }
}
