using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// The application's settings; the host sets what differs from these defaults.
    /// </summary>
    public class ConfigurationSettings : IConfigurationSettings
    {
        public string ActivationServiceUrl { get; set; } = "https://activation.invalid/activate";

        public bool SqlExpressAllowed { get; set; }

        /// <summary>
        /// How long a login session lasts unused.
        /// </summary>
        public TimeSpan LoginSessionExpiryInterval { get; set; } = TimeSpan.FromMinutes(20);

        public string CoreServicesApiUrl { get; set; } = "https://coreservices.invalid/";

        public string CoreServicesApiCertificateThumbprint { get; set; }

        public long FeatureSetMask { get; set; }

        public bool EnforcePremiumFeatureSubscriptions { get; set; }

        public string PlatformApiHostName { get; set; } = "https://platform.invalid";

        public string SmeGatewayResource { get; set; } = "https://platform.invalid/";

        public string SmePlatformPublicApiClientId { get; set; }

        public string SmePlatformPublicApiClientSecret { get; set; }

        public IIdamConfigurationSettings IdamConfigurationSettings { get; set; } = new IdamConfigurationSettings();

        public string PopeyeApiDeveloperKey { get; set; }

        public string PopeyeApiUrl { get; set; } = "https://notifications.invalid/";

        public bool PopeyeInvoiceNotifications { get; set; }

        /// <summary>
        /// Where the tax-table blob store keeps the tax table files: a folder for the stand-in store.
        /// </summary>
        public string TaxTableContainerUrl { get; set; }
    }
}
