using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The approval of a bank-feed transaction against a journal line.</summary>
    public interface ISAPIBankFeedJournalLine : IAggregateRoot, ICloneable<ISAPIBankFeedJournalLine>
    {
        int Id { get; }

        int BankFeedTransactionId { get; set; }

        ISAPIJournalLine JournalLine { get; set; }

        int MatchingType { get; set; }
    }
}
