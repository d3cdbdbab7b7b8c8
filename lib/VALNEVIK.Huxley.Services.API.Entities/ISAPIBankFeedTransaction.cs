using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.BankFeeds;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>A transaction that came in from a bank feed.</summary>
    public interface ISAPIBankFeedTransaction : IAggregateRoot, ICloneable<ISAPIBankFeedTransaction>
    {
        int Id { get; }

        FeedTransactionStatus Status { get; set; }
    }
}
