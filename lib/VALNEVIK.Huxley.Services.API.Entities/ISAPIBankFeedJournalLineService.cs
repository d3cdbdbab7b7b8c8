/*
 * Service for bank-feed approvals against journal lines. It adds two lookups within a data
 * session: one by a batch of journal line ids, one by a single bank-feed transaction.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIBankFeedJournalLineService : ISAPIBusinessObjectService<ISAPIBankFeedJournalLine>
    {
        IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(IDataSession ds, int[] journalLineIds);

        IEnumerable<ISAPIBankFeedJournalLine> GetItemsByBankFeedTransactionId(IDataSession ds, int bankFeedTransactionId);
    }
}
