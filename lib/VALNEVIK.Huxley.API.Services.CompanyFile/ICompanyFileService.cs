using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile
{
    /// <summary>
    /// Makes local company files, and reads what a company file says of itself without opening it; validates the
    /// database settings of a new company file.
    /// </summary>
    public interface ICompanyFileService : IServiceBase, IValidator
    {
        event PercentCompleteEventHandler PercentComplete;

        void CreateDatabase(INewCompanyFileSettings newCompanyFileSettings);

        void CreateTempDatabaseLocal(Action<string> tempDatabaseFilePathCallback);

        bool DatabaseExists(INewCompanyFileSettings newCompanyFileSettings);

        ICompanyFileVersion GetCompanyFileVersion(string companyFilePath);

        string GetCompanyFileDataFileGuid(string companyFilePath);

        IDictionary<string, string> GetUsersLoggedOn(string companyFilePath);

        bool IsValidCompanyFileUser(string companyFilePath, string userName, string password);

        bool IsSQLCE4UpdateRequired(string companyFilePath);

        void UpgradeDatabase(string fullCompanyFilePath, string userName, string password, bool useLibraryTempFolder = true);
    }
}
