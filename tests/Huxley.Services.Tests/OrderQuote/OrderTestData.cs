using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace Huxley.Services.Tests.OrderQuote
{
    /// <summary>
    /// Records of the company file that order and quote lines need to be valid.
    /// </summary>
    public static class OrderTestData
    {
        /// <summary>The first income account of the accounts list that takes postings (not a header).</summary>
        public static int IncomeAccount(this TestCompanyFile file)
        {
            return file.Application.CreateService<IAccountService>(file.CompanyFile).GetAllItems()
                .First(a => a.AccountType == AccountType.Income && !a.IsHeader).Id;
        }

        /// <summary>The freight linked account (the file's income account) that freight lines must use.</summary>
        public static int FreightAccount(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Freight).AccountId.Value;
    }
}
