/*
 * Holds the inputs and the outcome of migrating an older company file: the source path, the
 * credentials, where the upgraded file is written, and flags for extra data to carry over.
 * UserName has no setter, and the password is held as a SecureString rather than a plain string.
 */
using System.Security;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;

namespace VALNEVIK.Huxley.API.Services.Helpers.MigratorService
{
    /// <summary>
    /// What to migrate (an older company file) and where the upgraded file goes.
    /// </summary>
    public interface IMigrateMyoFileSettings : IDomainObject
    {
        bool MigrationPerformed { get; set; }

        bool FileUploaded { get; set; }

        string MigratedDatabaseInfo { get; set; }

        string SourceMyoFilePath { get; set; }

        string UserName { get; }

        SecureString UserPassword { get; set; }

        string UpgradedFileName { get; set; }

        string UpgradedFilePath { get; set; }

        bool UpgradeCustomFormsLettersReport { get; set; }

        bool ExportCreditCardDetail { get; set; }

        bool ServerInstanceIsValid { get; set; }

        CompanyFileLocation FileLocation { get; set; }
    }
}
