/*
 * Holds the identity authorization server host, which can be set and has a built-in default.
 */
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    public class IdamConfigurationSettings : IIdamConfigurationSettings
    {
        public string AuthorizationServerHost { get; set; } = "https://identity.invalid";
    }
}
