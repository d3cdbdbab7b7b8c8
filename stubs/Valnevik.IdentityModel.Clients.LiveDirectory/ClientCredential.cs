// Stand-in for the identity (LiveDirectory) client library: a client's id and secret.
namespace Valnevik.IdentityModel.Clients.LiveDirectory
{
    public class ClientCredential
    {
        public ClientCredential(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }
    }
}
