/*
 * Turns a stored licence into a CompanyFileLicence with read-only flags, and checks signed loken
 * XML against a set of certificates. GetCompanyFileLicence builds the flags directly when the
 * licence has no loken. Otherwise it verifies the loken with GetVerifiedLoken, builds the result
 * from the loken's fields, and recomputes the flags for sample and tutorial lokens.
 * UpdateLicenceFromLoken copies a verified loken back into the stored licence. The certificate
 * list is the only state and is read on every verification.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Cryptography;
using VALNEVIK.Activation.API;

namespace VALNEVIK.Huxley.Services.Core.Licensing
{
    internal class CompanyFileLicenceBuilder : ICompanyFileLicenceBuilder
    {
        private readonly IEnumerable<X509CertificateWrapper> _certificates;
        /// <summary>
        /// IsFileActivated and VerifyLokenDetails both treat DataFileId 0 and this value as not
        /// activated: 127 or 0 gives false, 42 gives true.
        /// </summary>
        private const int PreAlmondDataFileId = 127;

        public CompanyFileLicenceBuilder(IEnumerable<X509CertificateWrapper> certs)
        {
            _certificates = certs;
        }

        public ICompanyFileLicence GetCompanyFileLicence(ISAPILicence licence, bool exceededTransactionLimit)
        {
            var fileIsActivated = IsFileActivated(licence);
            var companyFileLicence = new CompanyFileLicence(licence, fileIsActivated) { ReadOnlyStatus = ReadOnlyStatus.None };

            if (string.IsNullOrEmpty(licence.Loken))
            {
                AdjustReadOnlyStatusFlags(licence, companyFileLicence, exceededTransactionLimit);
                return companyFileLicence;
            }

            // Verifies against the serial number read back from the newly built
            // CompanyFileLicence, with checkCertificateExpiry false.
            var loken = GetVerifiedLoken(companyFileLicence.SerialNumber, companyFileLicence, licence.Loken, false);

            if (loken.IsSample || loken.IsTutorial)
            {
                // AdjustReadOnlyStatusFlags resets ReadOnlyStatus to None before adding flags. For
                // sample and tutorial lokens, it therefore replaces the LokenInactive and
                // OutOfDate flags set during creation with the user, transaction-limit and
                // checked-in/out flags.
                var licenceFromLoken = CreateCompanyFileLicenceFromLoken(licence, loken);
                AdjustReadOnlyStatusFlags(licence, licenceFromLoken, exceededTransactionLimit);
                return licenceFromLoken;
            }

            // On this path exceededTransactionLimit has no effect on the result.
            return CreateCompanyFileLicenceFromLoken(licence, loken);
        }

        public ICompanyFileLicence GetCompanyFileLicenceWithNoLoken(ISAPILicence licence, bool exceededTransactionLimit, bool isSampleFile,
            bool isTutorialFile)
        {
            var fileIsActivated = IsFileActivated(licence);
            // Sample and tutorial status come from the caller here, as there is no loken to read
            // them from.
            var companyFileLicence = new CompanyFileLicence(licence, fileIsActivated)
            {
                ReadOnlyStatus = ReadOnlyStatus.None,
                IsSampleFile = isSampleFile,
                IsTutorialFile = isTutorialFile
            };

            AdjustReadOnlyStatusFlags(licence, companyFileLicence, exceededTransactionLimit);
            return companyFileLicence;
        }

        /// <summary>
        /// Only a concrete CompanyFileLicence is changed; any other ICompanyFileLicence passes
        /// through untouched. The status is rebuilt from None, so earlier flags are discarded.
        /// </summary>
        private static void AdjustReadOnlyStatusFlags(ISAPILicence licence, ICompanyFileLicence companyFileLicence, bool exceededTransactionLimit)
        {
            if (companyFileLicence is CompanyFileLicence)
            {
                var cfLicence = (CompanyFileLicence)companyFileLicence;
                cfLicence.ReadOnlyStatus = ReadOnlyStatus.None;

                if (licence.UserActivatedReadOnly)
                {
                    cfLicence.ReadOnlyStatus |= ReadOnlyStatus.UserActivated;
                }

                if (exceededTransactionLimit)
                {
                    cfLicence.ReadOnlyStatus |= ReadOnlyStatus.ExceededTransactionLimit;
                }

                // Example: no loken and DataFileId 42 with no DataFileGuid gives Version2File; the
                // same with a GUID gives Upgraded2To3File; DataFileId 0 adds neither flag.
                if (string.IsNullOrEmpty(licence.Loken) && IsFileActivated(licence))
                {
                    if (licence.DataFileGuid == null)
                    {
                        // no loken, fully activated, but no DataFileGuid, must be a version 2 file
                        cfLicence.ReadOnlyStatus |= ReadOnlyStatus.Version2File;
                    }
                    else
                    {
                        // no loken, fully activated, but no signed loken, must be upgraded from version2 file
                        cfLicence.ReadOnlyStatus |= ReadOnlyStatus.Upgraded2To3File;
                    }
                }

                if (licence.CheckedInOutReadOnly)
                {
                    cfLicence.ReadOnlyStatus |= ReadOnlyStatus.CheckedInOut;
                }
            }
        }

        private static bool IsFileActivated(ISAPILicence licence)
        {
            return licence.DataFileId != 0 && licence.DataFileId != PreAlmondDataFileId;
        }

        public Loken GetVerifiedLoken(string serialNumber, ICompanyFileLicence licence, string signedLokenXml, bool checkCertificateExpiry, bool checkLokenDetails = true)
        {
            // if we have a loken, then it is ALWAYS signed, even if the serial number is only licensed and not yet activated
            bool signatureVerified = false;
            Loken loken = null;

            // Certificates are tried in enumeration order, and the loop stops at the first one
            // that verifies the signature.
            foreach (var certificate in _certificates)
            {
                try
                {
                    var cert = certificate.Certificate;

                    // even if the cert is expired, it is deemed valid when checking a loken that
                    // we already have (i.e. when checkCertificateExpiry = false).

                    if (checkCertificateExpiry && !certificate.IsProductionCertificate && cert.HasExpired(DateUtility.NowForServices()))
                    {
                        // Reached only for an expired non-production certificate while
                        // checkCertificateExpiry is true; production certificates are tried even
                        // when expired.
                        continue;
                    }

                    // Any non-XML exception from this call is swallowed below, and the loop moves
                    // to the next certificate with signatureVerified still false.
                    signatureVerified = CertificateUtils.VerifySignature(signedLokenXml, cert);

                    if (signatureVerified)
                    {
                        break;
                    }
                }
                catch (XmlException ex)
                {
                    // Malformed XML ends the search at once, without trying the remaining
                    // certificates.
                    throw new HuxleyActivationException(ExceptionCodes.NsBadLokenReceived, ex);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            if (signatureVerified == false)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsBadLokenReceived, "signatureVerified=false");
            }

            try
            {
                // Parsing happens only after a signature has verified. With checkLokenDetails
                // false, the loken is returned without matching the serial number, file id or
                // GUID.
                loken = Loken.FromXml(signedLokenXml);
                if (checkLokenDetails == false)
                {
                    return loken;
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsBadLokenReceived, ex);
            }

            try
            {
                // Mismatch exceptions are wrapped as NsBadLokenReceived, with the original as the
                // inner exception. The ArgumentException and ArgumentNullException from
                // VerifyLokenDetails are not caught and reach the caller unchanged.
                VerifyLokenDetails(serialNumber, licence, loken);
            }
            catch (HuxleyActivationException ex)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsBadLokenReceived, ex);
            }

            return loken;
        }

        public ISAPILicence UpdateLicenceFromLoken(ISAPILicence licence, Loken loken, string signedLokenXml)
        {
            // Mutates the passed licence in place and returns the same instance;
            // CheckedInOutReadOnly is left as it was.
            licence.DataFileGuid = loken.DataFileGuid;
            licence.DataFileId = loken.DataFileId;
            licence.IsEducation = loken.IsTutorial;
            licence.Loken = signedLokenXml;
            licence.MaxConcurrentUsers = loken.MaxConcurrentUsers;
            licence.NextCheckDate = loken.NextCheckDate;
            licence.ProductProfile = GetProductProfile(loken);
            licence.ProductVersion = new Version(loken.ProductVersionMajor, loken.ProductVersionMinor);
            licence.SerialNumber = loken.SerialNumber;
            licence.LastResponseId = loken.ResponseId;

            if (!string.IsNullOrEmpty(licence.ConfirmationCode))
            {
                licence.ConfirmationCode = null; // once we are licensed we don't need the entered confirmation code anymore
            }

            // An inactive loken leaves UserActivatedReadOnly at its previous value rather than
            // setting it.
            if (!loken.IsInactive)
            {
                licence.UserActivatedReadOnly = false;
            }

            return licence;
        }

        private static void VerifyLokenDetails(string serialNumber, ICompanyFileLicence licence, Loken loken)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException("Invalid Serial Number", "serialNumber");
            }

            if (licence == null)
            {
                throw new ArgumentNullException("licence");
            }

            // Ordinal, case-sensitive comparison of the whole serial number.
            if (serialNumber != loken.SerialNumber)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsLokenSerialsDontMatch, "Serial Numbers don't match");
            }

            // Example: a licence DataFileId of 0 or 127 accepts any loken id; 40 against a loken's
            // 42 throws, while 42 against 42 passes.
            if (licence.DataFileId != 0 && licence.DataFileId != PreAlmondDataFileId && licence.DataFileId != loken.DataFileId)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsLokenFileIdsDontMatch, "Company File Ids don't match");
            }

            // The GUID check is skipped when the licence has no GUID yet.
            if (licence.DataFileGuid != null && licence.DataFileGuid.Value != loken.DataFileGuid)
            {
                throw new HuxleyActivationException(ExceptionCodes.NsLokenFileGuidsDontMatch, "Company File GUIDs don't match");
            }
        }

        private static ICompanyFileLicence CreateCompanyFileLicenceFromLoken(ISAPILicence licence, Loken loken)
        {
            // Activated is passed as true whatever the licence's DataFileId, and
            // ExceededTransactionLimit is never added on this path.
            var companyFileLicence = new CompanyFileLicence(licence, true)
            {
                DataFileGuid = loken.DataFileGuid,
                DataFileId = loken.DataFileId,
                MaxConcurrentUsers = loken.MaxConcurrentUsers,
                NextCheckDate = loken.NextCheckDate,
                ProductProfile = GetProductProfile(loken),
                SerialNumber = loken.SerialNumber,
                ProductVersion = new Version(loken.ProductVersionMajor, loken.ProductVersionMinor),
                IsSampleFile = loken.IsSample,
                ReadOnlyStatus = ReadOnlyStatus.None,
                IsTutorialFile = loken.IsTutorial
            };

            if (loken.IsInactive)
            {
                companyFileLicence.ReadOnlyStatus |= ReadOnlyStatus.LokenInactive;
            }

            if (licence.UserActivatedReadOnly)
            {
                companyFileLicence.ReadOnlyStatus |= ReadOnlyStatus.UserActivated;
            }

            // Only the date part of NextCheckDate is compared: a check date of today is still
            // current, while yesterday sets OutOfDate.
            if (loken.NextCheckDate.Date < DateUtility.TodayForServices())
            {
                companyFileLicence.ReadOnlyStatus |= ReadOnlyStatus.OutOfDate;
            }

            if (licence.CheckedInOutReadOnly)
            {
                companyFileLicence.ReadOnlyStatus |= ReadOnlyStatus.CheckedInOut;
            }

            return companyFileLicence;
        }

        private static IProductProfile GetProductProfile(Loken loken)
        {
            // Enum casts do no range check, so an unknown code gives an undefined enum value
            // rather than an exception. A test-drive loken maps to Lite and any other to Standard.
            return new ProductProfile
            {
                ProductCode = (VALNEVIK.Huxley.API.Configuration.ProductCode)loken.ProductCode,
                ComplianceRegion = (ComplianceRegion)loken.ComplianceRegion,
                Level = loken.IsTestDrive ? ProductLevel.Lite : ProductLevel.Standard
            };
        }
    }
}
