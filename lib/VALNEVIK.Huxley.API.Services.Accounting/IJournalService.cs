using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>The general journal: new transactions and lines, the transactions of an event.</summary>
    public interface IJournalService : IService
    {
        IJournalLine GetNewJournalLine();

        IJournalTransaction GetNewJournalTransaction(SourceJournalType journalType, DateTime dateOccurred);

        IEnumerable<IJournalTransaction> GetTransactionsByEvent(int businessEventId);

        void UpdateJournalLinesClearStatus(int[] journalLineIds, bool isCleared);
    }
}
