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
        public void StartingANewYear_MovesTheFileIntoItsNextFinancialYear()
        {
            var year = _file.CompanyFile.AccountingProperties.CurrentFiscalYear;
            var lastMonth = _file.CompanyFile.AccountingProperties.LastFiscalMonth;

            Assert.True(_file.Application.CreateService<IStartNewFinancialYearService>(_file.CompanyFile).StartNewFinancialYear(lastMonth, false));

            Assert.Equal(year + 1, _file.CompanyFile.AccountingProperties.CurrentFiscalYear);
        }
    }
}
