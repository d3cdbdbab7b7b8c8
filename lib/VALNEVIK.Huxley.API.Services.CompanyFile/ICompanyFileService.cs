using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;

namespace VALNEVIK.Huxley.API.Services.CompanyFile
{
    /// <summary>
    /// Makes local company files, and reads what a company file says of itself without opening it.
    /// </summary>
    public interface ICompanyFileService : IServiceBase
    {
        event PercentCompleteEventHandler PercentComplete;

        void CreateDatabase(INewCompanyFileSettings newCompanyFileSettings);

        bool DatabaseExists(INewCompanyFileSettings newCompanyFileSettings);

        ICompanyFileVersion GetCompanyFileVersion(string companyFilePath);

        string GetCompanyFileDataFileGuid(string companyFilePath);

        IDictionary<string, string> GetUsersLoggedOn(string companyFilePath);

        bool IsValidCompanyFileUser(string companyFilePath, string userName, string password);

        bool IsSQLCE4UpdateRequired(string companyFilePath);

        void UpgradeDatabase(string fullCompanyFilePath, string userName, string password, bool useLibraryTempFolder = true);
    }
}
