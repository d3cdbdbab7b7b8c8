/*
 * Declares a helper that carries reconciliation state from one list of journal transactions to
 * another, using a data session and the journal transaction service.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Entities;
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    internal interface IJournalReconcilationHelper
    {
        /// <summary>
        /// Copies reconciliation status from the source transactions onto the destination
        /// transactions.
        /// </summary>
        void CopyReconcilationStatus(
            IDataSession ds, 
            JournalTransactionService journalTransactionService, 
            IList<ISAPIJournalTransaction> sourceJournalTransactions,
            IList<ISAPIJournalTransaction> destinationJournalTransactions);

        /// <summary>
        /// The filter delegate chooses which journal lines take part. The result describes the
        /// lines whose reconciliation or bank feed approval should be copied.
        /// </summary>
        IEnumerable<JournalLineCopy> GetJournalLinesToCopyReconciliationOrBankFeedApproval(
            IDataSession ds, 
            JournalTransactionService journalTransactionService, 
            IList<ISAPIJournalTransaction> sourceJournalTransactions,
            IList<ISAPIJournalTransaction> destinationJournalTransactions, 
            Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLines);
    }
}
