using System;
using System.Data;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Makes and moves a local company file's database: its schema, the reference data written in bulk, and
    /// the temporary file it is built in.
    /// </summary>
    public interface ICompanyFileManager
    {
        bool DatabaseExists();

        void CreateDatabase(Version applicationVersion, long featureSetMask);

        void DisableFKConstraints();

        void EnableFKConstraints();

        void InsertFKConstraints();

        void MarkAsReadOnly();

        void InsertAccounts(DataTable accounts);

        void InsertTaxCodes(DataTable taxCodes);

        void InsertCompanySettings(DataTable companySettings);

        void InsertCompanyPreferences(DataTable companyPreferences);

        void InsertCompanySendEmailProfile(DataTable companySendEmailProfile);

        void MoveTempFileToFinalLocation(string tempFilePath, string finalFilePath);

        void RenameCompanyFile(string filePath, string newFilePath);

        void CleanUpTempFile(string tempFilePath);

        void RunUpgradeProcess(string filePath, int targetSchemaVersion);
    }
}
