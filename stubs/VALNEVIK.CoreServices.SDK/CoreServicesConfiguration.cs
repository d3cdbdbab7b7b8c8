// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
using System;

namespace VALNEVIK.CoreServices.SDK
{
    /// <summary>
    /// Where the core services are and how to call them.
    /// </summary>
    public class CoreServicesConfiguration
    {
        public CoreServicesConfiguration(string apiUrl, string certificateThumbprint, Version clientVersion, int maxRetries, int timeoutMilliseconds)
        {
            ApiUrl = apiUrl;
            CertificateThumbprint = certificateThumbprint;
            ClientVersion = clientVersion;
            MaxRetries = maxRetries;
            TimeoutMilliseconds = timeoutMilliseconds;
        }

        public string ApiUrl { get; }

        public string CertificateThumbprint { get; }

        public Version ClientVersion { get; }

        public int MaxRetries { get; }

        public int TimeoutMilliseconds { get; }
    }
}
