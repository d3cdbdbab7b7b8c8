/*
 * Checks the currency and tax code services against one company file, which the xUnit class
 * fixture shares across every test in the class, so records saved by one test stay visible to the
 * others. Each test gets its service from the fixture's application and builds a new record from
 * GetNewItem. It saves the record, then reads it back through the service's lookups by code.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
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
            var service = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile);
            var currency = (Currency)service.GetNewItem();
            currency.Code = "NZD";
            currency.Name = "New Zealand Dollar";
            currency.CurrencySymbol = "$";
            currency.DecimalSymbol = ".";
            currency.DigitGroupingSymbol = ",";
            currency.ManualExchangeRate = 1.1m;
            currency.RetrievedExchangeRate = 1.1m;
            service.InsertItem(currency);

            Assert.Equal("New Zealand Dollar", service.GetCurrencyByCode("NZD").Name);
            Assert.Null(service.GetCurrencyByCode("XXX"));
            // The check is expected to pass for a code other than the NZD code saved above.
            Assert.True(service.CheckCodeIsUnusedOrUnique("USD"));
            // False is expected because the list is already not empty, holding at least the NZD
            // record saved above.
            Assert.False(service.CreateCurrencyList());
        }

        [Fact]
        public void TaxCode_IsFoundByItsCode_AndIsUnusedUntilATransactionUsesIt()
        {
            var service = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile);
            var code = (TaxCode)service.GetNewItem();
            code.Code = "LUX";
            code.Description = "Luxury tax";
            code.Rate = 10;
            code.TaxCodeType = (short)TaxCodeType.Normal;
            var id = service.InsertItem(code).Id;

            // The lookup is given the code padded with spaces, so the test expects the match to
            // ignore them.
            Assert.Equal(id, service.GetTaxCodeByCode(" LUX ").Id);
            // A code that has just been saved and is used by no transaction is expected to be
            // reported as unused.
            Assert.False(service.IsTaxCodeUsedOnTransaction(id));
        }
    }
}
