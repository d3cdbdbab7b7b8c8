using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// One refusal and one pass through a service's save, for each entity area whose rules are in the build.
    /// </summary>
    public class EntitySaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public EntitySaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Currency_ADuplicateOrNumericCodeIsRefused_AGoodOneIsSaved()
        {
            var service = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile);
            var saved = service.InsertItem(new Currency { Code = "NZD", Name = "New Zealand Dollar", ManualExchangeRate = 1.1m, RetrievedExchangeRate = 1.1m });
            Assert.True(saved.Id > 0);

            var duplicate = Assert.Throws<HuxleyValidationException>(() =>
                service.InsertItem(new Currency { Code = "NZD", Name = "Other", ManualExchangeRate = 1, RetrievedExchangeRate = 1 }));
            Assert.Contains(duplicate.Results, r => r.Code == ValidationCodes.CurrencyDuplicateCode);

            var numeric = Assert.Throws<HuxleyValidationException>(() =>
                service.InsertItem(new Currency { Code = "U5D", Name = "Numeric", ManualExchangeRate = 1, RetrievedExchangeRate = 1 }));
            Assert.Contains(numeric.Results, r => r.PropertyName == "Code" && r.Message == "Currency code cannot have numeric characters.");
        }
    }
}
