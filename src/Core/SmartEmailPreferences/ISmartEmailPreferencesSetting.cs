using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Data;
using System.Xml.Linq;

namespace VALNEVIK.Huxley.Services.Core.SmartEmailPreferences
{
    /// <summary>
    /// provide the properties that are used by smart email preferences modules. If you need more properties please add it here.
    /// If there is any multithreading in the code, will need a mechnism to ensure these companysetting is thread safe. You might need to use property like CompanySettingForUpdating and CompanySettingForReading
    /// where CompanySettingForUpdating would be internal only based on the scenario;
    ///  </summary>
    public interface ISmartEmailPreferencesSetting
    {
        ICompanyFileManager CompanyFileManager {get;set;}
        ISAPICompany CompanySetting {get;set;}
        ICompanyFile CompanyFile {get;set;} 
        INewDataManager NewDataManager {get;set;} 
        /// <summary>
        /// The profile list is kept both as XML and as a DataTable, and the two must be kept in
        /// step.
        /// </summary>
        XElement CompanySendEmailProfileList {get;set;}
        DataTable CompanySendEmailProfileListdataTable { get;set;}

        void UpdateCompanyReferencesTable(XElement companyPreferElement);
        void InsertCompanySendEmailProfileTable();
    }
}
