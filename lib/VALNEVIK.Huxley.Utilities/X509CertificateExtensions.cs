using System;
using System.Security.Cryptography.X509Certificates;

namespace VALNEVIK.Huxley.Utilities
{
    public static class X509CertificateExtensions
    {
        /// <summary>
        /// True when the certificate is no longer valid at the given time.
        /// </summary>
        public static bool HasExpired(this X509Certificate2 certificate, DateTime at)
        {
            return certificate.NotAfter < at;
        }
    }
}
