using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.System;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class StartNewFinancialYearServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public StartNewFinancialYearServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void StartingANewYear_MovesTheFileIntoItsNextFinancialYear()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var earnings = new Account { Identifier = "3-8000", AccountType = AccountType.Equity };
                uow.GetTable<Account>().InsertOnSubmit(earnings);
                uow.SubmitChanges();
                uow.GetTable<DefaultAccountSetting>().InsertOnSubmit(new DefaultAccountSetting { SettingType = DefaultAccountSettingType.CurrentEarnings, AccountId = earnings.RecordID });
                uow.SubmitChanges();
            }
            var year = _file.CompanyFile.AccountingProperties.CurrentFiscalYear;
            var lastMonth = _file.CompanyFile.AccountingProperties.LastFiscalMonth;

            Assert.True(_file.Application.CreateService<IStartNewFinancialYearService>(_file.CompanyFile).StartNewFinancialYear(lastMonth, false));

            Assert.Equal(year + 1, _file.CompanyFile.AccountingProperties.CurrentFiscalYear);
        }
    }
}
