using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The licence row of a company file; the product profile and version are kept in columns of their own.
    /// </summary>
    public class Licence : EntityBase, ISAPILicence
    {
        public string SerialNumber { get; set; }

        public ProductCode ProductCode { get; set; }

        public ComplianceRegion ComplianceRegion { get; set; }

        public ProductLevel ProductLevel { get; set; }

        public string ProductVersionText { get; set; }

        public int VersionMajor { get; set; }

        public int VersionMinor { get; set; }

        public DateTime NextCheckDate { get; set; }

        public DateTime? LastCheckDate { get; set; }

        public int MaxConcurrentUsers { get; set; }

        public bool IsEducation { get; set; }

        public string Loken { get; set; }

        public bool UserActivatedReadOnly { get; set; }

        public bool CheckedInOutReadOnly { get; set; }

        public Guid? DataFileGuid { get; set; }

        public int DataFileId { get; set; }

        public string LastResponseId { get; set; }

        public string ConfirmationCode { get; set; }

        [NotMapped]
        public IProductProfile ProductProfile
        {
            // A new object each read; changing it leaves the licence alone, so set the property
            // instead.
            get { return new ProductProfile { ProductCode = ProductCode, ComplianceRegion = ComplianceRegion, Level = ProductLevel }; }
            set
            {
                // A null profile resets to Undefined code and region with Standard level.
                ProductCode = value?.ProductCode ?? ProductCode.Undefined;
                ComplianceRegion = value?.ComplianceRegion ?? ComplianceRegion.Undefined;
                ProductLevel = value?.Level ?? ProductLevel.Standard;
            }
        }

        [NotMapped]
        public Version ProductVersion
        {
            // Null or empty text gives null; malformed text throws from Version.Parse.
            get { return string.IsNullOrEmpty(ProductVersionText) ? null : Version.Parse(ProductVersionText); }
            set
            {
                ProductVersionText = value?.ToString();
                // Major and Minor are copied into their own columns: "2.5.1" gives 2 and 5, null
                // gives 0 and 0.
                VersionMajor = value?.Major ?? 0;
                VersionMinor = value?.Minor ?? 0;
            }
        }
    }
}
