/*
 * Sends a GET for a feature's status through the given REST client with bearer, request-id and
 * user token headers, and deserialises the JSON body into PlatformFeatureStatus.
 */
using System;
using System.Collections.Specialized;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities.RestClient;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
    public class SmePlatformService : ISmePlatformService
    {
        /// <summary>
        /// Bounds the wait for one response, separately from the client's own timeout.
        /// </summary>
        private const int SingleSmeTimeoutInSeconds = 10;

        public PlatformFeatureStatus GetSmeFeatureDetails(
            ILogger logWriter, 
            IHttpRestClient restClient, 
            string smePlatformGatewayUrl, 
            Guid? correlationId,
            string exchangeToken,
            string serviceToken)
        {
            return HttpResponseMessageTaskHelper
                .WaitForResponseAndDeserializeAsJson<PlatformFeatureStatus>(
                    restClient.Get(smePlatformGatewayUrl, headers =>
                    {
                        CreateSmeFeatureDetailsHeaders(headers, correlationId, exchangeToken, serviceToken);
                    }),
                    TimeSpan.FromSeconds(SingleSmeTimeoutInSeconds));

        }

        private void CreateSmeFeatureDetailsHeaders(StringDictionary headers, Guid? correlationId, string exchangeToken,
            string serviceToken)
        {
            // The bearer value comes from serviceToken, while exchangeToken travels separately in
            // user-access-token.
            headers.Add("Authorization", "Bearer " + serviceToken);
            // A null correlation id adds the request-id header with a null value instead of
            // leaving the header out.
            headers.Add("x-myobapi-requestid",
                correlationId != null ? correlationId.ToString() : null);
            headers.Add("user-access-token", exchangeToken);
        }
    }
}
