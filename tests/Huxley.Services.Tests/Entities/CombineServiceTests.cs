using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Combine;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.EntityServices;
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
            private int NewCustomerId(string name, decimal balance)
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.CompanyName = name;
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            var id = cards.InsertItem(customer).Id;
            var balances = (ISAPICardBalanceAndHistoryService)_file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                balances.UpdateCardBalance(ds, id, balance);
                ((ISubmittableContext)ds).SubmitChanges();
            }
            return id;
        }

        [Fact]
        public void CombineCards_AddsTheSecondarysBalanceToThePrimary_AndDeletesIt()
        {
            var primary = NewCustomerId("Combined Foods", 100m);
            var secondary = NewCustomerId("Combined Foods (old)", 40m);

            var service = _file.Application.CreateService<ICombineCardsService>(_file.CompanyFile);
            var pair = service.GetNewCardPair();
            pair.PrimaryCardId = primary;
            pair.SecondaryCardId = secondary;
            service.CombineCards(pair);

            var balances = _file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile);
            Assert.Equal(140m, balances.GetCardBalanceByCardId(primary).CurrentBalance);
            Assert.False(_file.Application.CreateService<ICardService>(_file.CompanyFile).ItemExists(secondary));
        }

        [Fact]
        public void CombineTaxCodes_MovesTheAccountsToThePrimaryCode_AndDeletesTheSecondary()
        {
            var primary = new TaxCode { Code = "CP1", Description = "Combined primary", Rate = 10 };
            var secondary = new TaxCode { Code = "CS1", Description = "Combined secondary", Rate = 10 };
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(primary, secondary);
                uow.SubmitChanges();
            }
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var account = accounts.GetItemById(NewAccount("6-2200", "Taxed costs").Id);
            account.TaxCodeId = secondary.RecordID;
            accounts.UpdateItem(account);

            var service = _file.Application.CreateService<ICombineTaxCodesService>(_file.CompanyFile);
            var pair = service.GetNewTaxCodePair();
            pair.PrimaryTaxCodeId = primary.RecordID;
            pair.SecondaryTaxCodeId = secondary.RecordID;

            Assert.True(service.CombineTaxCodes(pair));
            Assert.Equal(primary.RecordID, accounts.GetItemById(account.Id).TaxCodeId);
            Assert.False(_file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).ItemExists(secondary.RecordID));
        }
    }
}
