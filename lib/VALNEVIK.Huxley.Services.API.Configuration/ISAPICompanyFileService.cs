using System;
using System.Collections.Generic;
using AR.Common.Database;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.Configuration
{
    /// <summary>
    /// The service side of the company file service: the reference data of a file made online, and the
    /// settings a new file starts with.
    /// </summary>
    public interface ISAPICompanyFileService : ICompanyFileService
    {
        void AddReferenceData(INewCompanyFileSettings newCompanyFileSettings, ISAPIConnection connection, IRetryDbAction retryDbAction,
            TimeSpan sqlTimeout, Dictionary<string, string> companyPreferences = default(Dictionary<string, string>), bool isSmepCompanyFile = false);

        void SetInitialAccountingPropertyValues(ISAPIConnection connection, INewCompanyFileSettings companyFileSettings);

        void LoadTaxTable(ISAPIConnection connection, DateTime? date = null);

        string GetFingerPrint(INewCompanyFileSettings newCompanyFileSettings, ISAPIConnection connection);
    }
}
