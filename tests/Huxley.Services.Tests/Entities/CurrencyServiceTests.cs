using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CurrencyServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CurrencyServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void GetCurrencyByCode_FindsTheSavedCurrency_AndTheListIsSeededOnlyWhenEmpty()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Currency>().InsertOnSubmit(new Currency { Code = "NZD", Name = "New Zealand Dollar", ManualExchangeRate = 1.1m, RetrievedExchangeRate = 1.1m });
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile);

            Assert.Equal("New Zealand Dollar", service.GetCurrencyByCode("NZD").Name);
            Assert.Null(service.GetCurrencyByCode("XXX"));
            Assert.True(service.CheckCodeIsUnusedOrUnique("USD"));
            Assert.False(service.CreateCurrencyList());
        }

        [Fact]
        public void TaxCode_IsFoundByItsCode_AndIsUnusedUntilATransactionUsesIt()
        {
            int id;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var code = new TaxCode { Code = "LUX", Description = "Luxury tax", Rate = 10 };
                uow.GetTable<TaxCode>().InsertOnSubmit(code);
                uow.SubmitChanges();
                id = code.RecordID;
            }

            var service = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile);

            Assert.Equal(id, service.GetTaxCodeByCode(" LUX ").Id);
            Assert.False(service.IsTaxCodeUsedOnTransaction(id));
        }
    }
}
