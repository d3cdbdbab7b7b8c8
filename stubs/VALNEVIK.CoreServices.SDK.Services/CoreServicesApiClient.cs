// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had:
// the service cannot be reached from here, so every call fails as an unreachable service does.
using System.Net;
using VALNEVIK.CoreServices.SDK.Exceptions;
using VALNEVIK.CoreServices.SDK.Models;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.CoreServices.SDK.Services
{
    public class CoreServicesApiClient : ICoreServicesApiClient
    {
        private readonly CoreServicesConfiguration _configuration;

        public CoreServicesApiClient(CoreServicesConfiguration configuration, IRestClientFactory restClientFactory, ILogger logger)
        {
            _configuration = configuration;
        }

        public void InviteOnlineUser(NewUserInvitation invitation)
        {
            throw new CoreServicesApiException("The user invitation was not sent",
                new WebException("The core services at " + _configuration.ApiUrl + " cannot be reached", WebExceptionStatus.ConnectFailure));
        }
    }
}
