// Stand-in for the activation client library's signature check. The activation server's signing keys cannot be
// had, so no signature can be shown genuine: every loken is refused.
using System.Security.Cryptography.X509Certificates;

namespace VALNEVIK.Activation.API
{
    public static class CertificateUtils
    {
        public static bool VerifySignature(string signedXml, X509Certificate2 certificate)
        {
            return false;
        }
    }
}
