using VALNEVIK.Huxley.Services.API.Entities;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class AccountIdentifierSequenceServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public AccountIdentifierSequenceServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void IncrementAndReturnFormattedValue_StartsTheAccountsNumbersAtOne()
        {
            var service = _file.Application.CreateService<ISAPIAccountIdentifierSequenceService>(_file.CompanyFile);

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.Equal("1", service.GetNextFormattedValue(uow, 41));
                Assert.Equal("1", service.IncrementAndReturnFormattedValue(uow, 41));
                Assert.Equal("2", service.IncrementAndReturnFormattedValue(uow, 41));
                Assert.Equal("100", service.SetSequenceValue(uow, 41, 100));
                uow.SubmitChanges();
            }

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.Equal("101", service.GetNextFormattedValue(uow, 41));
            }
        }
    }
}
