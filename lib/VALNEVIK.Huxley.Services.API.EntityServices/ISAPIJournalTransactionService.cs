/*
 * Extends the journal transaction service with queries by event and over active transactions, an
 * unreconciled total per account, and per-record helpers that give the last id and a row hash.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIJournalTransactionService : IIntJournalTransactionService, ISAPIBusinessObjectService<IJournalTransaction>
    {
        IEnumerable<ISAPIJournalTransaction> GetTransactionsByEvent(IDataSession ds, int businessEventId);

        IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IDataSession ds);

        decimal GetUnReconciledTotal(IDataSession ds, int accountId);

        int GetLastItemId(IDataSession dataSession);

        /// <summary>
        /// The hash comes back as a raw byte array for one record id.
        /// </summary>
        byte[] GetItemRowHash(IDataSession dataSession, int recordId);
    }
}
