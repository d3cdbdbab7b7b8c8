/*
 * Tests account records and the figures read from them: saving a detail account, refusing a
 * currency change on an account, totalling account registers over a period, and reading
 * profit-and-loss budgets. The ISAPI lookups take a unit of work that the test opens itself.
 * Register and budget rows are written straight to HuxleyDataContext and submitted before the
 * services read them.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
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
            // A level-2 expense account with a tax code is expected to read back as postable when
            // looked up by its identifier.
            account.Level = 2;
            account.TaxCodeId = 1;
            Service.InsertItem(account);

            // The ISAPI lookup takes the unit of work as its first argument, so the test opens one
            // around the call.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                var saved = ((ISAPIAccountService)Service).GetAccountByIdentifier(ds, "6-1234");
                Assert.Equal("Cleaning", saved.AccountName);
                Assert.True(saved.IsPostable);
            }
        }

        [Fact]
        public void UpdateItem_ChangingTheCurrencyOfALinkedAccount_IsRefused()
        {
            var currencyId = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile)
                .InsertItem(new Currency { Code = "JPY", Name = "Yen", CurrencySymbol = "¥", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 0, NumberOfDigitsInGroup = 3, ManualExchangeRate = 90m, RetrievedExchangeRate = 90m }).Id;
            IAccount debtors;
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                debtors = ((ISAPIAccountService)Service).GetAccountByIdentifier(ds, "1-1200");
            }
            // The account is read in one unit of work and updated after that unit is disposed.
            // Giving 1-1200 a foreign currency must raise the cannot-change-currency validation
            // code.
            debtors.ForeignCurrencyId = currencyId;

            var error = Assert.Throws<HuxleyValidationException>(() => Service.UpdateItem(debtors));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.MSG_ACCBALANCE_CANNOT_CHANGE_CURRENCY_IF_ACCOUNT_DEFINED);
        }

        [Fact]
        public void AccountRegisters_AreTotalledOverAPeriod()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Account 77 gets activity in periods 1, 2 and 7 of one year. Summing periods 1 to
                // 6 gives 100 + 40 = 140, because the adjustment of 5 is not part of the activity
                // total and period 7 lies outside the range.
                uow.AddRange(new AccountRegister(77, 2026, 1) { Activity = 100m, Adjustment = 5m },
                             new AccountRegister(77, 2026, 2) { Activity = 40m },
                             new AccountRegister(77, 2026, 7) { Activity = 1000m });
                uow.SubmitChanges();
            }

            var service = (ISAPIAccountRegisterService)_file.Application.CreateService<IAccountRegisterService>(_file.CompanyFile);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.Equal(140m, service.GetActivityTotalByDateRange(ds, 77, 2026, 1, 2026, 6));
                Assert.False(service.IsAccountRegisterTotalZero(ds, 77));
                // Account 78 has no register rows, so its total reads as zero.
                Assert.True(service.IsAccountRegisterTotalZero(ds, 78));
            }
        }

        [Fact]
        public void AccountBudgets_OfProfitAndLossAccounts_AreReadForAPeriod()
        {
            var income = Service.GetNewItem();
            income.Identifier = "4-1900";
            income.AccountName = "Consulting";
            income.AccountType = AccountType.Income;
            income.Level = 2;
            income.TaxCodeId = 1;
            income = Service.InsertItem(income);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Budgets are set for months 3 and 9. The range of months 1 to 6 yields a single
                // profit-and-loss item, and the account counts as having a non-zero budget because
                // of its 500.
                uow.AddRange(new AccountBudget { AccountId = income.Id, Year = 2026, Month = 3, Amount = 500m },
                             new AccountBudget { AccountId = income.Id, Year = 2026, Month = 9, Amount = 0m });
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<IAccountBudgetService>(_file.CompanyFile);

            Assert.Single(service.GetAllProfitAndLossItemsByDateRange(2026, 1, 2026, 6));
            Assert.True(service.HasNonZeroBudget(income.Id));
        }
    }
}
