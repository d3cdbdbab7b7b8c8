using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// The company part of a new company file's reference data.
    /// </summary>
    public partial class CompanyFileService
    {
        /// <summary>
        /// Writes the company (named as the settings say), the company settings and preferences that the
        /// new-database data gives, and the accounting properties of the settings' financial year.
        /// </summary>
        private void CreateCompany(ICompanyFile companyFile, INewCompanyFileSettings newCompanyFileSettings,
            INewDataManager newDataManager)
        {
            var companyService = (ISAPIBusinessObjectService<ICompany>)Application.CreateService<ICompanyService>(companyFile);
            var company = (ISAPICompany)companyService.GetNewItem();
            company.CompanyName = newCompanyFileSettings.CompanyName;
            SubmitDataSession(companyFile, ds => companyService.InsertItem(ds, company));

            _newCompanyFileManager.InsertCompanySettings(
                CreateCompanySetting(newCompanyFileSettings, GetCompanySettingsList(newDataManager), companyFile));
            _newCompanyFileManager.InsertCompanyPreferences(
                CreateCompanyPreference(company, GetCompanyPreferenceList(newDataManager), companyFile));

            CreateAccountingProperties(companyFile, newCompanyFileSettings);
        }
    }
}
