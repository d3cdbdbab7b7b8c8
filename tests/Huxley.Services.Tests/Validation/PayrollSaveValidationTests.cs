using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// One refusal and one pass through a payroll service's save.
    /// </summary>
    public class PayrollSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayrollSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void SuperannuationFund_ASecondFundWithTheSameNameIsRefused_ARenamedOneIsSaved()
        {
            var service = _file.Application.CreateService<ISuperannuationFundService>(_file.CompanyFile);
            var first = service.GetNewItem();
            first.Description = "Retail Fund";
            Assert.True(service.InsertItem(first).Id > 0);

            var second = service.GetNewItem();
            second.Description = "retail fund";
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(second));
            Assert.Equal(ValidationCodes.SuperFundNameExists, refused.Results.Single().Code);

            second.Description = "Public Sector Fund";
            Assert.True(service.InsertItem(second).Id > 0);
        }
    }
}
