using System.Collections.Generic;
using VALNEVIK.Huxley.API.BankFeeds;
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
        /// The bank feeds linked to any of the accounts.
        /// </summary>
        IEnumerable<IBankFeedAccount> GetBankFeedAccountsByAccountIds(IEnumerable<int> accountIds);

        /// <summary>
        /// True when the bank feed account of this id is linked to the file.
        /// </summary>
        bool HasBankFeedAccount(int bankFeedAccountId);
    }
}
