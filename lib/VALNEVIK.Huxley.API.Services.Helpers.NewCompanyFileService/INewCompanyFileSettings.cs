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
    }
}
