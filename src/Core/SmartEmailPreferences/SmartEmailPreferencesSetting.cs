/*
 * Turns on online email for a company file that is being set up. It marks the default send-email
 * profile in a company preference XML element and builds a send-email profile row, which it then
 * inserts. The four collaborators come from the constructor or the setters and must all be set
 * before any work runs. The profile XML is read lazily from the new-data manager. It is turned
 * into a standalone DataTable, filled with the company's name and email, and passed to the company
 * file manager for insertion. The updater calls UpdateCompanyReferencesTable first and
 * InsertCompanySendEmailProfileTable after it.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Core.SmartEmailPreferences
{
    public class SmartEmailPreferencesSetting : ISmartEmailPreferencesSetting
    {
        /// <summary>
        /// Receives the finished profile table in InsertCompanySendEmailProfileTable.
        /// </summary>
        private ICompanyFileManager _companyFileManager;
        /// <summary>
        /// Not used by this class; the updater only checks that it is set.
        /// </summary>
        private ISAPICompany _newCompanySetting;
        /// <summary>
        /// Supplies the Company whose name and email fill the profile row, and is passed to the
        /// data-set helper.
        /// </summary>
        private ICompanyFile _companyFile;
        /// <summary>
        /// Source of the raw "CompanySendEmailProfile" XML string.
        /// </summary>
        private INewDataManager _newDataManager;
        /// <summary>
        /// Lazily filled cache of the parsed profile element; a setter value takes priority over
        /// loading.
        /// </summary>
        private XElement _companySendEmailProfileList;
        private DataTable _companySendEmailProfileListdataTable;

        public ICompanyFileManager CompanyFileManager
        {
            get { return _companyFileManager; }
            set { _companyFileManager = value; }
        }

        public ISAPICompany CompanySetting
        {
            get { return _newCompanySetting; }
            set { _newCompanySetting = value; }
        }

        public ICompanyFile CompanyFile
        {
            get { return _companyFile; }
            set { _companyFile = value; }
        }

        public INewDataManager NewDataManager
        {
            get { return _newDataManager; }
            set { _newDataManager = value; }
        }

        /// <summary>
        /// Loads the profile element on the first read. A null result is not stored, so each later
        /// read tries to load again until a value is found.
        /// </summary>
        public XElement CompanySendEmailProfileList
        {
            get
            {
                return _companySendEmailProfileList ??
                       (_companySendEmailProfileList = GetCompanySendEmailProfileList(_newDataManager));
            }
            set { _companySendEmailProfileList = value; }
        }

        public DataTable CompanySendEmailProfileListdataTable
        {
            get { return _companySendEmailProfileListdataTable; }
            set { _companySendEmailProfileListdataTable = value; }
        }

        public SmartEmailPreferencesSetting()
        {

        }

        public SmartEmailPreferencesSetting(ICompanyFileManager companyFileManager, ISAPICompany newCompanyFileSettings, ICompanyFile companyFile, INewDataManager newDataManager)
        {
            _companyFileManager = companyFileManager;
            _newCompanySetting = newCompanyFileSettings;
            _companyFile = companyFile;
            _newDataManager = newDataManager;
        }

        public void UpdateCompanyReferencesTable(XElement companypreferenceList)
        {
            //Update company preference list
            var xmlDefaultSendEmailProfileId = companypreferenceList.Element("DefaultSendEmailProfileId");
            if (xmlDefaultSendEmailProfileId != null)
            {
                // Only an element that already exists is changed; a missing
                // DefaultSendEmailProfileId or IsOnlineEmail is not added. The caller's XElement
                // is changed in place.
                xmlDefaultSendEmailProfileId.Value = "1";
            }

            var xIsOnlineEmail = companypreferenceList.Element("IsOnlineEmail");
            if (xIsOnlineEmail != null)
            {
                xIsOnlineEmail.Value = "true";
            }
        }

        public void InsertCompanySendEmailProfileTable()
        {
            // Keeps the built table in the public property, so callers can inspect what was
            // inserted.
            CompanySendEmailProfileListdataTable = CreateCompanyEmailProfile(CompanySendEmailProfileList);
            _companyFileManager.InsertCompanySendEmailProfile(CompanySendEmailProfileListdataTable);
        }

        private XElement GetCompanySendEmailProfileList(INewDataManager newDataManager)
        {
            // An object that is missing, empty or not a string gives null, and so does XML without
            // a CompanySendEmailProfile root element.
            var companySendEmailProfileXmlString = newDataManager.GetObject("CompanySendEmailProfile") as string;
            if (!string.IsNullOrEmpty(companySendEmailProfileXmlString))
            {
                var xSource = XDocument.Load(new StringReader(companySendEmailProfileXmlString));
                try
                {
                    return xSource.Element("CompanySendEmailProfile");
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        private DataTable CreateCompanyEmailProfile(XElement xmlCompanySendEmailProfileList)
        {
            // The helper builds a DataSet from the profile XML and the company file, and only its
            // first table is used.
            var companySendEmailProfileDS = DefaultCompanyDataHelper.GetCompanySendEmailProfileDataSetFromResource(xmlCompanySendEmailProfileList, _companyFile);
            UpdateSendEmailProfileDataSetFields(companySendEmailProfileDS);
            // A copy is detached from the DataSet. Clearing its parent relations and constraints
            // lets it be inserted without the related tables.
            var companySendEmailDataTable = companySendEmailProfileDS.Tables[0].Copy();
            companySendEmailDataTable.ParentRelations.Clear();
            companySendEmailDataTable.Constraints.Clear();
            return companySendEmailDataTable;
        }

        private void UpdateSendEmailProfileDataSetFields(DataSet companySendEmailProfileDataSet)
        {
            try
            {
                // Rows[0] throws if the first table has no rows; the catch below wraps that error.
                var companySendEmailProfileRow = companySendEmailProfileDataSet.Tables[0].Rows[0];
                // With no Company the row keeps whatever FromName and ReplyToEmail the helper gave
                // it.
                if (_companyFile.Company != null)
                {
                    companySendEmailProfileRow.SetField("FromName", _companyFile.Company.CompanyName);
                    companySendEmailProfileRow.SetField("ReplyToEmail", _companyFile.Company.Email);
                }
            }
            catch (HuxleyApplicationException)
            {
                // Errors that are already Huxley errors pass through unchanged, so only other
                // failures get the UpdateCompanySendEmailProfileFieldsFailed code.
                throw;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.UpdateCompanySendEmailProfileFieldsFailed, ex);
            }
        }
    }
}
