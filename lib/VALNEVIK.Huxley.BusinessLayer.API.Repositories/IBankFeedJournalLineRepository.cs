/*
 * Declares the repository of bank feed journal lines, found either by a batch of journal line ids
 * or by one bank feed transaction id.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IBankFeedJournalLineRepository : IRepository<ISAPIBankFeedJournalLine>
    {
        IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(IUnitOfWork uow, int[] journalLineIds);

        IEnumerable<ISAPIBankFeedJournalLine> GetItemsByBankFeedTransactionId(IUnitOfWork uow, int bankFeedTransactionId);
    }
}
