/*
 * Checks that the premium feature service reports a feature as restricted and needing an upgrade
 * for the fixture's file. The API client id and secret are set on the shared application settings
 * before the service is created. The returned status keeps the feature name that was asked for.
 */
using VALNEVIK.Huxley.Services.PremiumFeature;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class PremiumFeatureServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PremiumFeatureServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void GetFeatureStatus_AnUnpaidPlanNeedsAnUpgrade()
        {
            // These values are set before the service is created and stay on the shared
            // application settings afterwards.
            _file.Application.Settings.SmePlatformPublicApiClientId = "client";
            _file.Application.Settings.SmePlatformPublicApiClientSecret = "secret";
            var service = _file.Application.CreateService<IPremiumFeatureService>(_file.CompanyFile);

            var status = service.GetFeatureStatus(_file.CompanyFile, "UseTimeBilling");

            Assert.Equal("UseTimeBilling", status.Name);
            Assert.True(status.IsRestricted);
            Assert.Equal(FeatureStatus.RequiresUpgrade, status.CheckStatus);
        }
    }
}
