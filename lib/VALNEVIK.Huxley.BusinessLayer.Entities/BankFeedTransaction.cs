/*
 * Holds the feed status of a bank-feed transaction; Clone returns a copy of it through the base
 * CloneAs, typed as the service interface.
 */
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class BankFeedTransaction : EntityBase, ISAPIBankFeedTransaction
    {
        public FeedTransactionStatus Status { get; set; }

        public ISAPIBankFeedTransaction Clone()
        {
            return CloneAs<ISAPIBankFeedTransaction>();
        }
    }
}
