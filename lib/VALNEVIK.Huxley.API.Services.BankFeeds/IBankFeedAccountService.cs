using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    public interface IBankFeedAccountService : IService
    {
        /// <summary>
        /// True when any account of the file is linked to a bank feed.
        /// </summary>
        bool IsBankFeedsSetup();

        /// <summary>
        /// True when the bank feed account of this id is linked to the file.
        /// </summary>
        bool HasBankFeedAccount(int bankFeedAccountId);
    }
}
