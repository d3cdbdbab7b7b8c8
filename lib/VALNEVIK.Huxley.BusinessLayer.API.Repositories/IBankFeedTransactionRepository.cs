/*
 * Declares the repository of bank feed transactions, which sets one status on a whole batch of
 * transaction ids within a unit of work.
 */
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IBankFeedTransactionRepository : IRepository<ISAPIBankFeedTransaction>
    {
        void UpdateStatus(IUnitOfWork uow, int[] bankFeedTransactionIds, FeedTransactionStatus status);
    }
}
