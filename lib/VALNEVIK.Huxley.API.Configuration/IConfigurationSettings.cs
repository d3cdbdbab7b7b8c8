/*
 * Declares, as read-only properties, the host settings the services read: addresses, keys and
 * client credentials for online services and the identity server, the login session expiry,
 * whether SQL Express may be used, the application's feature set mask and whether premium
 * subscriptions are enforced.
 */
using System;

namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The host's settings that the services read through IApplication.ConfigurationSettings.
    /// </summary>
    public interface IConfigurationSettings
    {
        string ActivationServiceUrl { get; }

        bool SqlExpressAllowed { get; }

        TimeSpan LoginSessionExpiryInterval { get; }

        string CoreServicesApiUrl { get; }

        string CoreServicesApiCertificateThumbprint { get; }

        long FeatureSetMask { get; }

        bool EnforcePremiumFeatureSubscriptions { get; }

        string PlatformApiHostName { get; }

        string SmeGatewayResource { get; }

        string SmePlatformPublicApiClientId { get; }

        string SmePlatformPublicApiClientSecret { get; }

        IIdamConfigurationSettings IdamConfigurationSettings { get; }

        string PopeyeApiDeveloperKey { get; }

        string PopeyeApiUrl { get; }

        bool PopeyeInvoiceNotifications { get; }

        string TaxTableContainerUrl { get; }
    }
}
