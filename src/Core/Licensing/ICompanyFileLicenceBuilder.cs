using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
	public interface ICompanyFileLicenceBuilder
	{
		/// <summary>
		/// The licence is built with the transaction limit state taken into account.
		/// </summary>
		ICompanyFileLicence GetCompanyFileLicence(ISAPILicence licence, bool exceededTransactionLimit);

		ICompanyFileLicence GetCompanyFileLicenceWithNoLoken(ISAPILicence licence, bool exceededTransactionLimit, bool isSampleFile, bool isTutorialFile);

		/// <summary>
		/// Validate the given loken xml against the given serial number.  If the validation is successful, return
		/// the loken data; otherwise return null.
		/// </summary>
		VALNEVIK.Activation.API.Loken GetVerifiedLoken(string serialNumber, ICompanyFileLicence licence, string signedLokenXml, bool checkExpiry, bool checkLokenDetails = true);

		ISAPILicence UpdateLicenceFromLoken(ISAPILicence licence, VALNEVIK.Activation.API.Loken loken, string signedLokenXml);
	}

    /// <summary>
    /// Pairs a certificate with a flag that says whether it is the production certificate.
    /// </summary>
    public struct X509CertificateWrapper
    {
        public bool IsProductionCertificate;
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate;
    }
}
