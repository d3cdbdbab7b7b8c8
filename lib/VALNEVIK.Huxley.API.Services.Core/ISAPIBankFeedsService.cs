namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>The bank-feed matching of journal lines.</summary>
    public interface ISAPIBankFeedsService : IService
    {
        void UnapproveTransactionByJournalLineIds(int[] journalLineIds);
    }
}
