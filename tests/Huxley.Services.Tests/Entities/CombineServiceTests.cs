using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Combine;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CombineServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CombineServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IAccount NewAccount(string identifier, string name)
        {
            var service = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var account = service.GetNewItem();
            account.Identifier = identifier;
            account.AccountName = name;
            account.AccountType = AccountType.Expense;
            account.Level = 2;
            account.TaxCodeId = 1;
            return service.InsertItem(account);
        }

        [Fact]
        public void CombineAccounts_MovesTheSecondarysJobBudgetsToThePrimary()
        {
            var primary = NewAccount("6-2100", "Repairs");
            var secondary = NewAccount("6-2110", "Maintenance");
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<JobBudget>().InsertOnSubmit(new JobBudget { JobId = 1, AccountId = secondary.Id });
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<ICombineAccountsService>(_file.CompanyFile);
            var pair = service.GetNewAccountPair();
            pair.PrimaryAccountId = primary.Id;
            pair.SecondaryAccountId = secondary.Id;

            Assert.True(service.CombineAccounts(pair, false));
            var budgets = _file.Application.CreateService<IJobBudgetService>(_file.CompanyFile).GetJobBudgetsByJobId(1);
            Assert.Equal(primary.Id, budgets.Single().AccountId);
        }
    }
}
