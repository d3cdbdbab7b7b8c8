/*
 * Sets the feed status on a batch of bank feed transactions that are tracked by the unit of work.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class BankFeedTransactionRepository : RepositoryBase<BankFeedTransaction, ISAPIBankFeedTransaction>, IBankFeedTransactionRepository
    {
        public void UpdateStatus(IUnitOfWork uow, int[] bankFeedTransactionIds, FeedTransactionStatus status)
        {
            // ToList loads the matches before they change. Ids with no record are ignored. Nothing
            // is submitted here, so the new status is saved only when the unit of work is saved.
            foreach (var transaction in Table(uow).Where(t => bankFeedTransactionIds.Contains(t.RecordID)).ToList())
            {
                transaction.Status = status;
            }
        }
    }
}
