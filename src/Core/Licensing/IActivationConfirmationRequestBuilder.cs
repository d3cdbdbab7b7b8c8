/*
 * Declares a builder that requests an activation response for a serial number, product code,
 * company file, transaction count and fingerprint.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
	public interface IActivationConfirmationRequestBuilder
	{
		VALNEVIK.Activation.API.Confirmation.ActivationResponse GetActivationResponse
			(string serialNumber, ProductCode productCode, ISAPICompanyFile companyFile, int transactionCount, string fingerprint, bool isChangingSerialNumber = false);

		/// <summary>
		/// The address of the service the request is sent to.
		/// </summary>
		string ServiceAddress { get; }
	}
}
