using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class AccountServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public AccountServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IAccountService Service
        {
            get { return _file.Application.CreateService<IAccountService>(_file.CompanyFile); }
        }

        [Fact]
        public void NewDetailAccount_IsSaved_AndFoundByItsIdentifier()
        {
            var account = Service.GetNewItem();
            account.Identifier = "6-1234";
            account.AccountName = "Cleaning";
            account.AccountType = AccountType.Expense;
            account.Level = 2;
            Service.InsertItem(account);

            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                var saved = ((ISAPIAccountService)Service).GetAccountByIdentifier(ds, "6-1234");
                Assert.Equal("Cleaning", saved.AccountName);
                Assert.True(saved.IsPostable);
            }
        }
    }
}
