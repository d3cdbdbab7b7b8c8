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

        public IEnumerable<IPartnerUser> PartnerUsers { get; set; }
    }
}
