/*
 * Looks up a named feature's status for a business on the platform API, using a service-to-service
 * token obtained by client credentials and cached in static state shared by every instance.
 * GetFeatureStatus stores the company file, gets a token, builds the status URL from the
 * configured host, business id and feature name, then passes the request to the SME platform
 * service over one static REST client. A 401 or 403 triggers one retry with a freshly acquired
 * token. Any other failure is logged and returned as an unrestricted, no-limit status marked
 * Unknown.
 */
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using Valnevik.IdentityModel.Clients.LiveDirectory;
using VALNEVIK.Huxley.Utilities.RestClient;
using System;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System.Net;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
    [RegisterProfiledType(typeof(IPremiumFeatureService),
        productCode: ProductCode.ASB,
        complianceRegion: ComplianceRegion.AU)]
    public class PremiumFeatureService : Service, IPremiumFeatureService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly ISmePlatformService _smePlatformService;

        /// <summary>
        /// Set on each GetFeatureStatus call and read by getStsToken for configuration, so the
        /// token method must only run after it is assigned.
        /// </summary>
        private ICompanyFile _companyFile;

        private static readonly IHttpRestClient HttpRestClient;

        /// <summary>
        /// Process-wide token cache shared by all instances; MinValue and an empty token force
        /// acquisition on first use.
        /// </summary>
        private static (DateTimeOffset expiresOn, string accessToken) _cachedToken = (DateTimeOffset.MinValue, string.Empty);

        /// <summary>
        /// Refresh margin: a token expiring at 10:00:30 is renewed once the clock passes 9:59:30,
        /// because expiresOn then falls before now plus one minute.
        /// </summary>
        private static readonly short TTLBufferMinutes = 1;

        #region Initialisation

        public PremiumFeatureService(ICompanyFile cf) : base(cf)
        {
            _smePlatformService = new SmePlatformService();
        }

        static PremiumFeatureService()
        {
            HttpRestClient = CreateRestClient();
        }

        #endregion

        public PlatformFeatureStatus GetFeatureStatus(ICompanyFile companyFile, string featureName)
        {
            _companyFile = companyFile;
            var businessId = ((ISAPICompanyFile)_companyFile).CloudDataFileGuid;
            // Acquired outside the try, so a failure to get a token propagates to the caller
            // instead of producing the Unknown fallback.
            var exchangeToken = getStsToken();
            var smeTenantToken = _companyFile.Application.ConfigurationSettings.PlatformApiHostName + "/businesses/" + businessId.ToString() + "/Features/Status/" + featureName;
            try
            {
                // The business id doubles as the correlation id, and the same token is sent as
                // both the exchange and the service token.
                return _smePlatformService.GetSmeFeatureDetails(
                    _logger,
                    HttpRestClient,
                    smeTenantToken,
                    businessId,
                    exchangeToken,
                    exchangeToken);
            }
            catch (RestClientHttpException ex)
            {
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        // Forces a new token whatever the cached expiry and retries once; an
                        // exception thrown by this retry leaves the method, since the other
                        // handlers of the same try do not catch it.
                        exchangeToken = getStsToken(true);
                        return _smePlatformService.GetSmeFeatureDetails(
                            _logger,
                            HttpRestClient,
                            smeTenantToken,
                            businessId,
                            exchangeToken,
                            exchangeToken);
                    default:
                        _logger.Error("ValidationRule GetFeatureStatus RestClientHttpException : " + ex.Message);

                        return new PlatformFeatureStatus
                        {
                            LimitStatus = FeatureLimitStatus.NoLimit,
                            IsRestricted = false,
                            CheckStatus = FeatureStatus.Unknown
                        };
                }
            }
            catch (Exception ex)
            {
                _logger.Error("ValidationRule GetFeatureStatus Exception : " + ex.Message);

                return new PlatformFeatureStatus
                {
                    LimitStatus = FeatureLimitStatus.NoLimit,
                    IsRestricted = false,
                    CheckStatus = FeatureStatus.Unknown
                };
            }
        }

        private static IHttpRestClient CreateRestClient()
        {
            // Built once by the static constructor and shared by all calls; its 60-second timeout
            // is longer than the 10-second wait SmePlatformService applies to each response.
            return new HttpRestClient("",
                httpTimeout: TimeSpan.FromSeconds(60)
            );
        }

        private string getStsToken(bool forceRefresh = false)
        {
            _logger.Information("ValidationRule GetFeatureStatus S2SToken : get Token");
            if (forceRefresh || String.IsNullOrEmpty(_cachedToken.accessToken) || _cachedToken.expiresOn < DateTimeOffset.Now.AddMinutes(TTLBufferMinutes))
            {
                _logger.Information("ValidationRule GetFeatureStatus S2SToken : Token NOT CACHED");

                var appConfigSetting = _companyFile.Application.ConfigurationSettings;

                var resourceApiUri = appConfigSetting.SmeGatewayResource;

                var authenticationContext = new AuthenticationContext(
                    appConfigSetting.IdamConfigurationSettings.AuthorizationServerHost
                );

                var clientCredential = new ClientCredential(appConfigSetting.SmePlatformPublicApiClientId, appConfigSetting.SmePlatformPublicApiClientSecret);

                var ar = authenticationContext.AcquireToken(clientCredential, resourceApiUri);

                // Overwrites the shared cache, so later instances reuse this token until it nears
                // expiry.
                _cachedToken = (ar.ExpiresOn, ar.AccessToken);
            }

            _logger.Information("ValidationRule GetFeatureStatus S2SToken : returning Token");

            return _cachedToken.accessToken;
        }
    }
}
