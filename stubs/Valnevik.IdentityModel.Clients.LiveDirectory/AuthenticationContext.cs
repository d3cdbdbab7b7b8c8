// Stand-in for the identity server (LiveDirectory) and its client library. It cannot check credentials against the
// real directory: it refuses a client without an id and a secret, and otherwise issues a one-hour token for the
// resource.
using System;

namespace Valnevik.IdentityModel.Clients.LiveDirectory
{
    public class AuthenticationContext
    {
        public AuthenticationContext(string authority)
        {
            Authority = authority;
        }

        public string Authority { get; }

        public AuthenticationResult AcquireToken(ClientCredential clientCredential, string resource)
        {
            if (clientCredential == null || string.IsNullOrEmpty(clientCredential.ClientId) || string.IsNullOrEmpty(clientCredential.ClientSecret))
            {
                throw new UnauthorizedAccessException("The identity server refused the client: no client id or secret.");
            }
            if (string.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("No resource to issue a token for.", nameof(resource));
            }
            return new AuthenticationResult(Guid.NewGuid().ToString("N"), DateTimeOffset.Now.AddHours(1));
        }
    }
}
