using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
    /// <summary>
    /// The loken signing certificates that this build's LicenceResources hold. Entries that are absent are
    /// left out (rather than failing the licence service as a whole), so a loken that only they could verify is
    /// refused.
    /// </summary>
    internal static class LicenceCertificates
    {
        [ModuleInitializer]
        internal static void UseAvailableCertificates()
        {
            Activation.OverrideCertificates(Available());
        }

        internal static IEnumerable<X509CertificateWrapper> Available()
        {
            var entries = typeof(LicenceResources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(p => p.PropertyType == typeof(byte[]));
            var certificates = new List<X509CertificateWrapper>();
            foreach (var entry in entries)
            {
                byte[] data;
                try
                {
                    data = (byte[])entry.GetValue(null);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                if (data == null || data.Length == 0)
                {
                    continue;
                }
                certificates.Add(new X509CertificateWrapper
                {
                    Certificate = X509CertificateLoader.LoadCertificate(data),
                    IsProductionCertificate = !entry.Name.StartsWith("Dev", StringComparison.Ordinal)
                });
            }
            return certificates;
        }
    }
}
