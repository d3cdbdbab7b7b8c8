/*
 * Checks that a default (linked) account setting can be inserted, replaced, and kept from being
 * set to an account of the wrong type, using the shared fixture file. AddAccount writes bare
 * Account rows directly through the data context, not through the account service. It returns
 * their record ids for the settings service to use.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class DefaultAccountSettingsServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public DefaultAccountSettingsServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private int AddAccount(string name, AccountType type, SubAccountType subType)
        {
            // The unit of work is cast to the data context to reach its tables; RecordID is read
            // only after SubmitChanges has saved the row.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var account = new Account { AccountName = name, Identifier = name, AccountType = type, SubType = subType };
                uow.GetTable<Account>().InsertOnSubmit(account);
                uow.SubmitChanges();
                return account.RecordID;
            }
        }

        [Fact]
        public void LinkedAccount_IsStoredChangedAndRefusedForAProfitAndLossAccount()
        {
            var service = (ISAPIDefaultAccountSettingsService)_file.Application.CreateService<IDefaultAccountSettingsService>(_file.CompanyFile);
            var opening = AddAccount("Opening", AccountType.Equity, SubAccountType.Equity);
            var balancing = AddAccount("Balancing", AccountType.Equity, SubAccountType.Equity);
            var sales = AddAccount("Sales", AccountType.Income, SubAccountType.Income);

            // Calling again with the same setting type replaces the account rather than adding a
            // second setting.
            service.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.HistoricalAccount, opening);
            service.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.HistoricalAccount, balancing);

            Assert.Equal(balancing, service.GetDefaultAccount(DefaultAccountSettingType.HistoricalAccount).AccountId);
            // An income account throws HuxleyValidationException, and GetDefaultAccounts still
            // shows the second equity account, so the refused update changed nothing.
            Assert.Throws<HuxleyValidationException>(() => service.UpdateOrInsertDefaultAccount(DefaultAccountSettingType.HistoricalAccount, sales));
            Assert.Equal(balancing, service.GetDefaultAccounts().Single(a => a.SettingType == DefaultAccountSettingType.HistoricalAccount).AccountId);
        }
    }
}
