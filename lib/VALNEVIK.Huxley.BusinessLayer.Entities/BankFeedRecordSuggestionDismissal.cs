namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank-feed "record this as..." suggestion the user dismissed for a business event.</summary>
    public class BankFeedRecordSuggestionDismissal : EntityBase
    {
        public int BusinessEventId { get; set; }

        public int BankFeedTransactionId { get; set; }
    }
}
