/*
 * Builds an activation request from the company file's licence, company and application details.
 * It sends the request through the injected service utility with the configured address and
 * timeout, logging both request and response at debug level. GetActivationResponse is the sending
 * path. GetExceptionCode separately turns a numeric response code into an ExceptionCodes value.
 * Beyond its constructor arguments, the class keeps no state.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Helpers.FileHelper;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Threading;
using VALNEVIK.Activation.API;
using VALNEVIK.Activation.API.Batch;
using VALNEVIK.Activation.API.Confirmation;
using Huxley.Activation.ClientUtils;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
    internal class ActivationConfirmationRequestBuilder : IActivationConfirmationRequestBuilder
    {
        private readonly int _timeout;
        private readonly IActivationServiceUtil _activationServiceUtility;
        
        private static readonly ILogger Logger = VALNEVIK.Huxley.VersionIndependent.Utilities.Logging.LogManager.GetCurrentClassLogger(null);
        /// <summary>
        /// Codes 5 and 12 also appear as single constants below; GetExceptionCode tests those
        /// first, so only the other codes here end up as NsNoEntitlements.
        /// </summary>
        private static readonly int[] ResponseCodesEntitlements = { 3, 4, 5, 6, 7, 8, 9, 12, 13, 14 };
        private static readonly int[] ResponseCodesConnection = { -3, -7, -8, -4, -2 };
        private const int ResponseCodeInvalidSerial = 1;
        private const int ResponseCodesUnregisteredSerial = 2;
        private const int ResponseCodesNoEntitlementsAvailable = 5;
        private const int ResponseCodesMajorVersionExceeded = 11;
        private const int ResponseCodesMinorVersionExceeded = 12;
        private const int ResponseCodesProductCodeMismatch = 10;

        public string ServiceAddress { get; private set; }

        public ActivationConfirmationRequestBuilder(string serviceAddress, IActivationServiceUtil activationServiceUtility, int timeout = 60)
        {
            Logger.Debug("ActivationServiceUrl: {0}", serviceAddress);
            ServiceAddress = serviceAddress;
            _timeout = timeout;
            _activationServiceUtility = activationServiceUtility;
        }

        public ActivationResponse GetActivationResponse(string serialNumber, ProductCode productCode, ISAPICompanyFile companyFile,
            int transactionCount, string fingerprint, bool isChangingSerialNumber = false)
        {
            var activationRequest = CreateActivationRequest(serialNumber, productCode, companyFile, transactionCount,
                fingerprint, isChangingSerialNumber);
            Logger.Debug("ActivationRequest: {0}", activationRequest);
            // Any exception from SendActivateMessage propagates, and the response is returned
            // without its code being inspected here.
            var activationResponse = _activationServiceUtility.SendActivateMessage(ServiceAddress, _timeout, activationRequest);
            Logger.Debug("ActivationResponse: {0}", activationResponse);
            return activationResponse;
        }

        private static ActivationRequest CreateActivationRequest(string serialNumber, ProductCode productCode, ISAPICompanyFile companyFile,
                int transactionCount, string fingerprint, bool isChangingSerialNumber)
        {
            // These casts require the company file to also implement ICompanyFile and
            // IIntCompanyFile; otherwise InvalidCastException is thrown before any request is
            // built.
            var licence = ((ICompanyFile)companyFile).Licence;
            var applicationLicence = ((ICompanyFile)companyFile).Application.Licence;
            var company = ((ICompanyFile)companyFile).Company;

            // When the serial number is changing, the request drops the stored DataFileGuid and
            // sends DataFileId 0, so it carries no existing file identity. A missing
            // LastResponseId is sent as an empty string, and MachineIdentifier is always empty.
            var activationRequest = new ActivationRequest
            {
                CompanyAbn = company.ABN,
                DataFileGuid = licence.DataFileGuid == null || isChangingSerialNumber ? null : licence.DataFileGuid.ToString(),
                CompanyName = company.CompanyName,
                DataFileId = isChangingSerialNumber ? 0 : licence.DataFileId,
                FileIdentifier = fingerprint,
                IsOnline = ((IIntCompanyFile)companyFile).IsOnlineFile,
                LastResponseId = licence.LastResponseId ?? string.Empty,
                MachineIdentifier = string.Empty,
                MajorVersion = applicationLicence.ProductVersion.Major,
                MinorVersion = applicationLicence.ProductVersion.Minor,
                ProductCode = (int)productCode,
                ComplianceRegion = (int)licence.ProductProfile.ComplianceRegion,
                SerialNumber = serialNumber,
                TransactionCount = transactionCount,
                PreviousCompanyFileCode = licence.ConfirmationCode,
            };
            return activationRequest;
        }

        /// <summary>
        /// Checks run in order and the first match wins. For example, 5 gives
        /// NsNoEntitlementsAvailable even though it is also in the entitlements array. Likewise, 12
        /// gives NsProductVersionExpired, 3 gives NsNoEntitlements and -4 gives
        /// NsLicensingConnection.
        /// </summary>
        internal static ExceptionCodes GetExceptionCode(int responseCode)
        {
            if (responseCode == ResponseCodeInvalidSerial)
            {
                return ExceptionCodes.NsInvalidIio;
            }

            if (responseCode == ResponseCodesUnregisteredSerial)
            {
                return ExceptionCodes.NsUnableToRegisterIio;
            }

            if (responseCode == ResponseCodesProductCodeMismatch)
            {
                return ExceptionCodes.NsProductCodeMismatch;
            }

            if (responseCode == ResponseCodesMajorVersionExceeded ||
                    responseCode == ResponseCodesMinorVersionExceeded)
            {
                return ExceptionCodes.NsProductVersionExpired;
            }

            if (responseCode == ResponseCodesNoEntitlementsAvailable)
            {
                return ExceptionCodes.NsNoEntitlementsAvailable;
            }

            if (ResponseCodesEntitlements.Contains(responseCode))
            {
                return ExceptionCodes.NsNoEntitlements;
            }

            if (ResponseCodesConnection.Contains(responseCode))
            {
                return ExceptionCodes.NsLicensingConnection;
            }

            // Any unlisted code, such as 0, -1 or 15, yields ExceptionCodes 0 rather than
            // throwing.
            return 0;
        }

    }
}
