/*
 * A business-object service over the service-side ISAPIBankFeedTransaction, with a bulk status
 * update.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIBankFeedTransactionService : ISAPIBusinessObjectService<ISAPIBankFeedTransaction>
    {
        /// <summary>
        /// Takes an array of ids, so one call sets a single FeedTransactionStatus on many
        /// transactions.
        /// </summary>
        void UpdateStatus(IDataSession ds, int[] bankFeedTransactionId, FeedTransactionStatus status);
    }
}
