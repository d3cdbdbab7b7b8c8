using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;

namespace Huxley.Services.Tests.OrderQuote
{
    /// <summary>
    /// Records of the new company file that order and quote lines need to be valid.
    /// </summary>
    public static class OrderTestData
    {
        /// <summary>The first income account of the accounts list that takes postings (not a header).</summary>
        public static int IncomeAccount(this TestCompanyFile file)
        {
            return file.Application.CreateService<IAccountService>(file.CompanyFile).GetAllItems()
                .First(a => a.AccountType == AccountType.Income && !a.IsHeader).Id;
        }
    }
}
