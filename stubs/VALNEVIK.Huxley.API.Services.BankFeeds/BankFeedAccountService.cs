// Stand-in for the bank-feeds online service, which links a company file's accounts to bank feeds. That service
// cannot be had, so no account of any file is ever linked to a bank feed through it.
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    [RegisterProfiledType(typeof(IBankFeedAccountService), ProductCode.WildCard)]
    public class BankFeedAccountService : Service, IBankFeedAccountService
    {
        public BankFeedAccountService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        public bool IsBankFeedsSetup()
        {
            return false;
        }

        public IEnumerable<IBankFeedAccount> GetBankFeedAccountsByAccountIds(IEnumerable<int> accountIds)
        {
            return Enumerable.Empty<IBankFeedAccount>();
        }

        public bool HasBankFeedAccount(int bankFeedAccountId)
        {
            return false;
        }
    }
}
