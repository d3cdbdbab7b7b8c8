/*
 * Holds a token endpoint's reply in either its success form or its error form; DataMember names
 * give the wire names.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
    [System.Serializable]
    [DataContract]
    public class SmePlatformTokenResponse
    {
        [DataMember(Name = "access_token")]
        public string AccessToken { get; set; }
        [DataMember(Name = "token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Stays 0 when the reply carries no expires_in, as in an error reply.
        /// </summary>
        [DataMember(Name = "expires_in")]
        public int ExpiresIn { get; set; }

        [DataMember(Name = "refresh_token")]
        public string RefreshToken { get; set; }

        [DataMember(Name = "error")]
        public string Error { get; set; }

        [DataMember(Name = "error_description")]
        public string ErrorDescription { get; set; }
    }
}
