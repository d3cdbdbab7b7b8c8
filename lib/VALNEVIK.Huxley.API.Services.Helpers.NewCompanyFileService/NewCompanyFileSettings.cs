/*
 * Settable implementation of the new company file settings. It gives each interface property,
 * including the database name, server and instance it inherits, a public setter so that a host can
 * fill them in before the file is made.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// The settings a host fills in to make a new company file.
    /// </summary>
    public class NewCompanyFileSettings : INewCompanyFileSettings
    {
        public CompanyFileLocation FileLocation { get; set; }

        public string DatabaseFileName { get; set; }

        public string DatabaseName { get; set; }

        public string ServerName { get; set; }

        public string InstanceName { get; set; }

        public string SyncFileAbsolutePath { get; set; }

        public ComplianceRegion Country { get; set; }

        public int ProductCode { get; set; }

        public int AccountsListType { get; set; }

        public int CurrentFinancialYear { get; set; }

        public int LastFinancialMonth { get; set; }

        public DateTime ConversionMonth { get; set; }

        public string SerialNumber { get; set; }

        public string CompanyName { get; set; }

        /// <summary>
        /// Defaults to null like the other reference properties. Nothing here replaces it with an
        /// empty list, so readers must handle null.
        /// </summary>
        public IEnumerable<IPartnerUser> PartnerUsers { get; set; }

        public string CreatedFilePath { get; set; }

        /// <summary>
        /// Null unless it is set. CompanyFileConstants.GetOnlineCompanyFileName turns such an id
        /// into the local file name.
        /// </summary>
        public Guid? OnlineCompanyFileId { get; set; }

        public int SchemaVersion { get; set; }

        public string CloudFileDisplayName { get; set; }

        public string Address { get; set; }

        public string PhoneNumber { get; set; }

        public string FaxNumber { get; set; }

        public string Email { get; set; }

        public int AccountingPeriod { get; set; }

        public string ABN { get; set; }

        public string CompanyNumber { get; set; }

        public string SalesTaxNumber { get; set; }
    }
}
