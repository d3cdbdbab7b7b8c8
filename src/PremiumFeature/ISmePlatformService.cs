/*
 * Declares a service that fetches feature status from the SME platform gateway, using the caller's
 * logger, REST client and tokens.
 */
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.RestClient;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
	public interface ISmePlatformService
	{
		PlatformFeatureStatus GetSmeFeatureDetails(
			ILogger logWriter,
			IHttpRestClient restClient,
			string smePlatformGatewayUrl,
			Guid? correlationId,
			string exchangeToken,
			string serviceToken
		);
    }
}
