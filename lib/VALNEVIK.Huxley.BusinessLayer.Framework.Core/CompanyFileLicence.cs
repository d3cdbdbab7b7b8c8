/*
 * Carries a company file's licence details as a settable snapshot. The constructor takes fields
 * from a stored licence row and records the activation flag passed in.
 */
using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// A company file's licence as the licence builder works it out from the stored row and its loken.
    /// </summary>
    public class CompanyFileLicence : ICompanyFileLicence
    {
        /// <summary>
        /// The row's members are read here at once, so a null licence throws
        /// NullReferenceException.
        /// </summary>
        public CompanyFileLicence(ISAPILicence licence, bool isActivated)
        {
            SerialNumber = licence.SerialNumber;
            ProductProfile = licence.ProductProfile;
            ProductVersion = licence.ProductVersion;
            DataFileGuid = licence.DataFileGuid;
            DataFileId = licence.DataFileId;
            MaxConcurrentUsers = licence.MaxConcurrentUsers;
            NextCheckDate = licence.NextCheckDate;
            ConfirmationCode = licence.ConfirmationCode;
            LastResponseId = licence.LastResponseId;
            IsActivated = isActivated;
        }

        public string SerialNumber { get; set; }

        public IProductProfile ProductProfile { get; set; }

        public Version ProductVersion { get; set; }

        public Guid? DataFileGuid { get; set; }

        public int DataFileId { get; set; }

        public int MaxConcurrentUsers { get; set; }

        public DateTime NextCheckDate { get; set; }

        public bool IsActivated { get; set; }

        /// <summary>
        /// IsSampleFile, IsTutorialFile and ReadOnlyStatus are not taken from the row. They keep
        /// their defaults (false, false and the enum's zero value) until a caller sets them.
        /// </summary>
        public bool IsSampleFile { get; set; }

        public bool IsTutorialFile { get; set; }

        public ReadOnlyStatus ReadOnlyStatus { get; set; }

        public string ConfirmationCode { get; set; }

        public string LastResponseId { get; set; }
    }
}
