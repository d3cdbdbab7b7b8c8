/*
 * Supplies signing certificates for activation data, each loaded from LicenceResources and marked
 * as production or not. Certificates returns a test override when one is set, and otherwise the
 * lazily built array, so resources load on the first read without an override.
 * OverrideCertificates swaps in a list and returns a scope whose Dispose restores the list that
 * was current before, so overrides can nest.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.Core.Properties;
using System.Security.Cryptography.X509Certificates;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
    public static class Activation
    {
        /// <summary>
        /// Lazy&lt;T&gt; with a factory defaults to thread-safe creation, so concurrent first reads
        /// build the array once. An exception thrown while constructing a certificate surfaces at
        /// that first read of Value.
        /// </summary>
        private static readonly Lazy<X509CertificateWrapper[]> _certs = new Lazy<X509CertificateWrapper[]>(() => new[]
            {
                // current production values
                new X509CertificateWrapper() {
                    // Array order is enumeration order, so a consumer that stops at the first
                    // matching certificate tries the production entries before the others.
                    Certificate = new X509Certificate2(LicenceResources.CollabActivation_V1_Signing, string.Empty),
                    IsProductionCertificate = true
                },

                // current SME-Production
                new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.PRD_CollabSMEPActivation_V1_Signing, string.Empty),
                    IsProductionCertificate = true
                },

                // current SME-Devport
                new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.PDV_CollabSMEPActivation_V1_Signing, string.Empty),
                    IsProductionCertificate = true
                },

                // Dev Values
            new X509CertificateWrapper
            {
                Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_102027, string.Empty),
                IsProductionCertificate = false
            },
            new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_102025, string.Empty),
                    IsProductionCertificate = false
                },
                new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_112023, string.Empty),
                    IsProductionCertificate = false
                },

            new X509CertificateWrapper
            {
                Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_032022, string.Empty),
                IsProductionCertificate = false
            },

            new X509CertificateWrapper
            {
                Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_102020, string.Empty),
                IsProductionCertificate = false
            },

            new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_012019,string.Empty ),
                    IsProductionCertificate = false
                },
            new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_032017, string.Empty),
                    IsProductionCertificate = false
                },
             new X509CertificateWrapper
             {
                 Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_022016, string.Empty),
                IsProductionCertificate = false
             },
             new X509CertificateWrapper
             {
                 Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_022015, string.Empty),
                 IsProductionCertificate = false
             },
            new X509CertificateWrapper
                {
                    Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_032014, string.Empty),
                    IsProductionCertificate = false
                },
            new X509CertificateWrapper
            {
                Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_032013, string.Empty),
                IsProductionCertificate = false
            },
            new X509CertificateWrapper
            {
                Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_082012, string.Empty),
                IsProductionCertificate = false
            },

             new X509CertificateWrapper
             {
                 Certificate = new X509Certificate2(LicenceResources.DevLokenSigningCert_032012, string.Empty),
                 IsProductionCertificate = false
             }
        });

        /// <summary>
        /// A null override, including a null passed to OverrideCertificates, falls back to the
        /// built-in array.
        /// </summary>
        public static IEnumerable<X509CertificateWrapper> Certificates => _overrideCerts ?? _certs.Value;
        
        /// <summary>
        /// Test only certificate override. Subsequent calls to Certificates will return certs, untill returned disposable is disposed.
        /// </summary>
        /// <returns>Disposable scope for override lifetime</returns>
        internal static IDisposable OverrideCertificates(IEnumerable<X509CertificateWrapper> certs)
        {
            // Captures the current value so nested overrides unwind: override A, then B; disposing
            // B restores A, and disposing A restores the built-in array.
            var previous = _overrideCerts;
            // The override is a single static field shared by all threads, so while it is set
            // every read of Certificates sees it.
            _overrideCerts = certs;
            return new CertificateOverrideScope(previous);
        }


        private class CertificateOverrideScope : IDisposable
        {
            private readonly IEnumerable<X509CertificateWrapper> _previous;

            public CertificateOverrideScope(IEnumerable<X509CertificateWrapper> previous)
            {
                _previous = previous;
            }

            /// <summary>
            /// Restores the captured list unconditionally; disposing out of order, or twice, writes
            /// back whichever list this scope captured.
            /// </summary>
            public void Dispose()
            {
                _overrideCerts = _previous;
            }
        }

        /// <summary>
        /// Starts null, meaning no override is active.
        /// </summary>
        private static IEnumerable<X509CertificateWrapper> _overrideCerts;
    }
}
