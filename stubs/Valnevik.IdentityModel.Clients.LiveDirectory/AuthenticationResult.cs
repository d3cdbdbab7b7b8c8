// Stand-in for the identity (LiveDirectory) client library: an issued access token.
using System;

namespace Valnevik.IdentityModel.Clients.LiveDirectory
{
    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken, DateTimeOffset expiresOn)
        {
            AccessToken = accessToken;
            ExpiresOn = expiresOn;
        }

        public string AccessToken { get; }

        public DateTimeOffset ExpiresOn { get; }
    }
}
