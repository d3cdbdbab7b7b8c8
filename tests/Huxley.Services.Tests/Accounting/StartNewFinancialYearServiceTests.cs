/*
 * Records a sale of 400 to account 4-1000 in the current year, with both accounts found by
 * identifier. The test then starts the next financial year from the file's last fiscal month. It
 * checks that the year moves on by one, that the sale's income account and account 3-9000 end at
 * zero, and that account 3-8000 holds the 400.
 */
using System;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.System;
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
        public void StartingANewYear_MovesTheFileIntoItsNextFinancialYear_WithLastYearsEarningsInRetainedEarnings()
        {
            var accounts = _file.Service<IAccountService>();
            var sales = _file.Service<ISaleEventService>();
            var sale = sales.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 9, 14);
            sale.AccountId = accounts.GetAccountByIdentifier("1-1200").Id;
            sale.CardId = _file.NewCustomer("CUS-YEAR");
            var line = sales.GetNewLine();
            line.AccountId = accounts.GetAccountByIdentifier("4-1000").Id;
            line.Amount.Value = 400m;
            sale.Lines.Add(line);
            sales.InsertItem(sale);
            // The year and last month are read before the rollover, so the new year can be
            // compared with the old one.
            var year = _file.CompanyFile.AccountingProperties.CurrentFiscalYear;
            var lastMonth = _file.CompanyFile.AccountingProperties.LastFiscalMonth;

            Assert.True(_file.Service<IStartNewFinancialYearService>().StartNewFinancialYear(lastMonth, false));

            Assert.Equal(year + 1, _file.CompanyFile.AccountingProperties.CurrentFiscalYear);
            // The income account's 400 is expected to be cleared to zero in the new year.
            Assert.Equal(0m, accounts.GetCurrentBalance(line.AccountId.Value));
            Assert.Equal(0m, accounts.GetCurrentBalance(accounts.GetAccountByIdentifier("3-9000").Id));
            // The 400 earned last year is expected to end up in account 3-8000.
            Assert.Equal(400m, accounts.GetCurrentBalance(accounts.GetAccountByIdentifier("3-8000").Id));
        }
    }
}
