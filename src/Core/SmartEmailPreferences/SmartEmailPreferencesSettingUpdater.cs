/*
 * Checks that a smart email preferences setting has all four dependencies and then applies it, but
 * only for cloud company files. The checks run before the cloud test, so a missing dependency
 * throws ArgumentNullException even when nothing would be changed. For cloud files the preference
 * XML is updated first and the send-email profile table is inserted second.
 */
using System;
using System.Xml.Linq;

namespace VALNEVIK.Huxley.Services.Core.SmartEmailPreferences
{
    public class SmartEmailPreferencesSettingUpdater : ISmartEmailPreferencesSettingUpdater
    {
        /// <summary>
        /// Parameter names reported by ArgumentNullException, one for each required dependency.
        /// </summary>
        private const string ArgumentIsEmptyCompanyFileManager = "CompanyFileManager";
        private const string ArgumentIsEmptyCompanyFile = "CompanyFile";
        private const string ArgumentIsEmptyCompanySetting = "CompanyFileSetting";
        private const string ArgumentIsEmptyNewDataManager = "NewDataManager";

        public void UpdateSmartEmailPreferencesSetting(bool isCloud, XElement companypreferenceList, ISmartEmailPreferencesSetting smartEmailPreferencesSetting)
        {
            if (smartEmailPreferencesSetting.CompanyFileManager == null)
            {
                throw new ArgumentNullException(ArgumentIsEmptyCompanyFileManager);
            }
            if (smartEmailPreferencesSetting.CompanyFile == null)
            {
                throw new ArgumentNullException(ArgumentIsEmptyCompanyFile);
            }
            if (smartEmailPreferencesSetting.CompanySetting == null)
            {
                throw new ArgumentNullException(ArgumentIsEmptyCompanySetting);
            }
            if (smartEmailPreferencesSetting.NewDataManager == null)
            {
                throw new ArgumentNullException(ArgumentIsEmptyNewDataManager);
            }
            // Non-cloud files are left as they are: neither the preference XML nor the profile
            // table is touched.
            if (!isCloud)
            {
                return; 
            }

            smartEmailPreferencesSetting.UpdateCompanyReferencesTable(companypreferenceList);
            smartEmailPreferencesSetting.InsertCompanySendEmailProfileTable();
        }
    }
}
