/*
 * Declares the settable fields of the licence record: serial number, product profile and version,
 * check dates, user limit, education and read-only flags, data file identity, and the last
 * response and confirmation codes.
 */
using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The licence row stored in a company file.
    /// </summary>
    public interface ISAPILicence
    {
        int Id { get; }

        string SerialNumber { get; set; }

        IProductProfile ProductProfile { get; set; }

        Version ProductVersion { get; set; }

        DateTime NextCheckDate { get; set; }

        /// <summary>
        /// Nullable, unlike NextCheckDate, so a licence may hold no recorded last check.
        /// </summary>
        DateTime? LastCheckDate { get; set; }

        int MaxConcurrentUsers { get; set; }

        bool IsEducation { get; set; }

        string Loken { get; set; }

        bool UserActivatedReadOnly { get; set; }

        bool CheckedInOutReadOnly { get; set; }

        Guid? DataFileGuid { get; set; }

        int DataFileId { get; set; }

        string LastResponseId { get; set; }

        string ConfirmationCode { get; set; }
    }
}
