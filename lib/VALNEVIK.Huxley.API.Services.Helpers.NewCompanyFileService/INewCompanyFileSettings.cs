using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// What a new company file is made with: where it goes, its country and product, its financial year,
    /// the accounts list it starts from, and the company's name.
    /// </summary>
    public interface INewCompanyFileSettings : ICompanyFileSettings
    {
        CompanyFileLocation FileLocation { get; }

        string DatabaseFileName { get; }

        string SyncFileAbsolutePath { get; }

        ComplianceRegion Country { get; }

        int ProductCode { get; }

        int AccountsListType { get; }

        int CurrentFinancialYear { get; }

        int LastFinancialMonth { get; }

        DateTime ConversionMonth { get; }

        string SerialNumber { get; }

        string CompanyName { get; }

        IEnumerable<IPartnerUser> PartnerUsers { get; }

        string CreatedFilePath { get; set; }

        Guid? OnlineCompanyFileId { get; set; }

        int SchemaVersion { get; set; }

        string CloudFileDisplayName { get; set; }

        string Address { get; set; }

        string PhoneNumber { get; set; }

        string FaxNumber { get; set; }

        string Email { get; set; }

        int AccountingPeriod { get; set; }

        string ABN { get; set; }

        string CompanyNumber { get; set; }

        string SalesTaxNumber { get; set; }
    }
}
