/*
 * Finds bank feed journal links, each loaded with its JournalLine, either by a set of journal line
 * ids or by one bank feed transaction. Both queries run at once and return lists.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class BankFeedJournalLineRepository : RepositoryBase<BankFeedJournalLine, ISAPIBankFeedJournalLine>, IBankFeedJournalLineRepository
    {
        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(IUnitOfWork uow, int[] journalLineIds)
        {
            // The null test comes before .Value, so rows without a journal line are skipped
            // instead of failing; an empty id array gives an empty list.
            return Table(uow).Include(a => a.JournalLine).Where(a => a.JournalLineID != null && journalLineIds.Contains(a.JournalLineID.Value)).ToList();
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByBankFeedTransactionId(IUnitOfWork uow, int bankFeedTransactionId)
        {
            // An id with no links gives an empty list, not null.
            return Table(uow).Include(a => a.JournalLine).Where(a => a.BankFeedTransactionId == bankFeedTransactionId).ToList();
        }
    }
}
